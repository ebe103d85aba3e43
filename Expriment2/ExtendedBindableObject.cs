/*
 * Raises property-change notifications from a lambda such as () => IsStartSet rather than a
 * string, reading the member name out of the expression tree.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms;

namespace Expriment2
{
    public class ExtendedBindableObject : BindableObject
    {
        
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            
            OnPropertyChanged(name);
        }

        private MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression operand;

            var lambda = (LambdaExpression)expression;

            // The body is a UnaryExpression when the value is converted, for example boxed to
            // object, and the member access is then its operand. Any body that is not a member
            // access throws InvalidCastException.
            if(lambda.Body is UnaryExpression u)
            {
                operand = (MemberExpression)u.Operand;
            } else
            {
                operand = (MemberExpression)lambda.Body;
            }
            return operand.Member;
            
        }
    }
}
