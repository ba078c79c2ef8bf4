/*
 * Module hooked into the application's client-creation event through Init. It holds no state of
 * its own and has an empty Dispose.
 */
using TraceBoard.Core.Interfaces;
using TraceBoard.Core;


namespace TraceBoard.Models.ModuleExtentions
{
    public class UserStatusModule : IJModule
    {
        public void Init(JApplication application)
        { 
            application.ClientCreated += application_ClientCreated;
        }

        void application_ClientCreated(object sender, JClientCreatedEventArgs e)
        {
        }

        public void Dispose()
        {
        }
    }
}
