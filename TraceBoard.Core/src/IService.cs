/*
 * Contract for services that can be started and stopped and that report a ServiceTypes kind and a
 * Disabled flag; ServiceTypes lists the kinds, numbered from zero.
 */
namespace TraceBoard.Core
{
    public interface IService
    {
        ServiceTypes ServiceType
        {
            get;
        }

        void Start();
        void Stop();

        bool Disabled
        {
            get;
        }
    }

    public enum ServiceTypes
    {
        Json,
        BeatSender,
        BeatReceiver,
        HttpDownload,
        HttpUpload,
        HttpFileTransportProcess,
        Watcher,
        ScreenView,
        Broardcast,
        Discovery,
    }
}
