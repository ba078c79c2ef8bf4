/*
 * Gives one process-wide access point to the classroom service activities. The first read of
 * Instance builds the facade and resolves every activity from the "activities" section of the app
 * configuration. SetMainUI then gives one host to all of them, so it should be called only after
 * Instance has been read and every activity property holds an object.
 */
using TraceBoard.Core.Interfaces;
using TraceBoard.Core;
using TraceBoard.Models.Activities;

namespace TraceBoard.Models
{
    public class ClassroomFacade
    {
        /// <summary>
        /// volatile makes sure another thread reading classroom outside the lock sees the fully
        /// built instance.
        /// </summary>
        private static volatile ClassroomFacade classroom = null;
        private static object sync = new object();

        public static ClassroomFacade Instance
        {
            get
            {
                if (classroom == null)
                {
                    // Double-checked locking: the lock is taken only while no instance exists, and
                    // the second check stops two waiting threads from each creating one.
                    lock (sync)
                    {
                        if (classroom == null)
                        {
                            // Initialize runs before the field is assigned, so a thread passing
                            // the unlocked check never gets a facade whose activities are still
                            // unset.
                            var instance = new ClassroomFacade();
                            instance.Initialize();
                            classroom = instance;
                        }
                    }                    
                }
                return classroom;
            }
        }

        public IClassRoomActivity ClassRoom { get; private set; }
        public IUserActivity UserManagement { get; private set; }
        public IBoardActivity Board { get; private set; }
        public ILessionActivity Lession { get; private set; }
        public ICloudProxyActivity Cloud { get; private set; }
        public IClassDataActivity ClassData { get; private set; }
        /// <summary>
        /// These five activities have public setters, so they can be replaced after Initialize; a
        /// replacement made before SetMainUI also receives the host.
        /// </summary>
        public IPreviewActivity Preview { get; set; }
        public IPreviewActivity PreviewWPF { get; set; }
        public IStatisticsServiceActivity StatisticsService { get; set; }
        public IUsersStatusActivity UserStatus { get; set; }
        public IClassLoggingActivity ClassLogging { get; set; }
        public void SetMainUI(IServiceHost main)
        {
            Preview.Host = main;
            ClassRoom.Host = main;
            UserManagement.Host = main;
            Lession.Host = main;
            Cloud.Host = main;
            Board.Host = main;
            ClassData.Host = main;
            StatisticsService.Host = main;
            UserStatus.Host = main;
            PreviewWPF.Host = main;
            ClassLogging.Host = main;
        }

        private void Initialize()
        {
            var config = JAppConfig.GetConfig();
            // Each key must name an entry in the "activities" section. Preview and PreviewWPF
            // share an interface but use separate keys.
            var container = new ConfigContainer(config, "activities");
            ClassRoom = container.Resove<IClassRoomActivity>("classroomactivity");
            UserManagement = container.Resove<IUserActivity>("useractivity");
            Lession = container.Resove<ILessionActivity>("lessionactivity");
            Cloud = container.Resove<ICloudProxyActivity>("cloudactivity");
            Board = container.Resove<IBoardActivity>("boardactivity");
            ClassData = container.Resove<IClassDataActivity>("classdatactivity");
            Preview = container.Resove<IPreviewActivity>("previewactivity");
            PreviewWPF = container.Resove<IPreviewActivity>("previewactivitywpf");
            StatisticsService = container.Resove<IStatisticsServiceActivity>("statisticsactivity");
            UserStatus = container.Resove<IUsersStatusActivity>("usersstatusactivity");
            ClassLogging = container.Resove<IClassLoggingActivity>("classloggingactivity");
        }
    }
}
