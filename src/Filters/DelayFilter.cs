/*
 * Slows every action it is applied to by sleeping the request thread before the action runs; most
 * delays are short, and a configured share are long. The random draw happens under a lock on the
 * shared generator. The sleep comes after the lock is released, so concurrent requests wait in
 * parallel rather than one after another.
 */
using System;
using System.Threading;
using System.Net.Http;
using System.Web.Http.Filters;
using System.Web.Http.Controllers;

using jQueryTrainingWebService.Properties;

namespace jQueryTrainingWebService.Filters
{
    public class DelayFilter : ActionFilterAttribute
    {
        readonly Random rand = new Random();

        /// <summary>
        /// The setting is a whole percentage: the default 10 gives 0.1, so about one request in ten
        /// gets a long wait.
        /// </summary>
        readonly double percentChanceLongWait = Settings.Default.PercentChangeLongWait / 100.0;

        readonly int longWaitMax = Settings.Default.LongWaitMaxTimeMilliseconds;
        readonly int longWaitMin = Settings.Default.LongWaitMinTimeMilliseconds;

        readonly int normalWaitMax = Settings.Default.NormalWaitMaxTimeMilliseconds;
        readonly int normalWaitMin = Settings.Default.NormalWaitMinTimeMilliseconds;

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            // One instance serves every request, and Random is not thread-safe
            int wait;
            lock (rand)
            {
                // Determine if this request should be a long running operation
                var isLongWait = (rand.NextDouble() <= percentChanceLongWait);

                // Next excludes its upper bound, so with the defaults a long wait is 3000 to 5999
                // ms and a normal one is 500 to 1999 ms.
                wait = isLongWait
                    ? rand.Next(longWaitMin, longWaitMax)
                    : rand.Next(normalWaitMin, normalWaitMax);
            }

            Thread.Sleep(wait);
        }
    }
}
