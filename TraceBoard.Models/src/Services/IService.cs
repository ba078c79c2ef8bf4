/*
 * A minimal service lifecycle made of Start, Stop and a Disabled flag.
 */
namespace TraceBoard.Models.Services
{
    public interface IService
    {
        void Start();
        void Stop();

        /// <summary>
        /// 如果服务已经不可用会使用这个属性
        /// </summary>
        bool Disabled { get; }
    }
}
