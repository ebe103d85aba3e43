/*
 * Describes a SQLite row with an auto-increment key that stores one AppStateId number.
 */
using SQLite;

namespace Expriment2
{
    public class InitialAppState
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int AppStateId { get; set; }
    }

}
