/*
 * IHost gives each activity a settable IServiceHost; UIStyle names three display styles.
 */
using System.Windows.Forms;

namespace TraceBoard.Models
{
    public interface IHost
    {
        IServiceHost Host { get; set; }
    }

    public enum UIStyle
    {
        Flower,
        Score,
        Star
    }
}
