using System;
using System.Collections.Generic;
using Rollbar;

namespace Util
{
    /// <summary>
    /// Reports errors to Rollbar. Its access token and endpoint are settings, read from the
    /// ROLLBAR_ACCESS_TOKEN and ROLLBAR_ENDPOINT environment variables; with no token nothing is
    /// sent, and with no endpoint Rollbar's own is used.
    /// </summary>
    public class RollbarWriter : ILogWriter
    {
        const string RollbarEnvironment = "production";

        public static void Init()
        {
            var accessToken = Environment.GetEnvironmentVariable("ROLLBAR_ACCESS_TOKEN");
            if (string.IsNullOrEmpty(accessToken) || RollbarInfrastructure.Instance.IsInitialized)
            {
                return;
            }

            var config = new RollbarInfrastructureConfig(accessToken, RollbarEnvironment);
            var endPoint = Environment.GetEnvironmentVariable("ROLLBAR_ENDPOINT");
            if (!string.IsNullOrEmpty(endPoint))
            {
                config.RollbarLoggerConfig.RollbarDestinationOptions.Reconfigure(
                    new RollbarDestinationOptions(accessToken, RollbarEnvironment, endPoint));
            }
            RollbarInfrastructure.Instance.Init(config);
            if (!string.IsNullOrEmpty(endPoint))
            {
                // The connectivity monitor probes Rollbar's own host, not the endpoint set here.
                RollbarInfrastructure.Instance.ConnectivityMonitor.Disable();
            }
        }

        public void LogError(string message, Exception exception)
        {
            RollbarLocator.RollbarInstance.Error(exception, new Dictionary<string, object> { { "message", message } });
        }
    }
}
