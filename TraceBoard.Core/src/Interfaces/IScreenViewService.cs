/*
 * Registers or removes screen-view pages by IP address; each page can be shown, updated with an
 * Image, or closed.
 */
using System.Drawing;

namespace TraceBoard.Core.Interfaces
{
    public interface IScreenViewService
    {
        void Registry(string ip, IScreenViewPage page);
        void Remove(string ip);
    }

    public interface IScreenViewPage
    {
        void ShowPage(string ip);
        void UpdatePage(Image image);
        void ClosePage();
    }
}
