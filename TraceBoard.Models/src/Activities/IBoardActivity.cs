using System;
using System.Collections.Generic;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Data;

namespace TraceBoard.Models.Activities
{
    public interface IBoardActivity:IServiceActivity
    {
        IPageObject[] Screents { get; }
        /// <summary>
        /// get or set current board screen count
        /// </summary>
        int ScreenCount { get; set; }
        KeyValuePair<int, string> Cut(int x, int y, int width, int height,string userId,int rate);
        /// <summary>
        /// set one screen to be wallpaper mode
        /// </summary>
        /// <param name="userId">current userId for anonymous</param>
        /// <param name="wallpaper">wallpaper content in string format</param>
        /// <returns>modified screen index</returns>
        int TurnPaper(string userId,string wallpaper);

        /// <summary>
        /// add ObjectData on Board
        /// </summary>
        /// <param name="userId">current userId for anonymous</param>
        /// <param name="screenIndex"></param>
        /// <param name="objectType"></param>
        /// <param name="objectContent"></param>
        /// <returns></returns>
        string AddObject(string userId, int screenIndex, int objectType, string objectContent);
        string AddObject(int screenIndex, int objectType, string objectContent, string fileName, bool isGlimpse);
        string AddPackage(string userId, string lessionId, string objectType, string objectData, string objectId, bool isNeedAddMeta);
        Tuple<bool, string> DeleteObjectById(int screenIndex, string objectId);
        Tuple<bool, string> DeleteObjectById(int screenIndex, int type);
        string EraseObject(string userId, int screenIndex, object eraseObjects);
        /// <summary>
        /// refresh current screen to be animation
        /// </summary>
        /// <param name="userId">current user identity</param>
        /// <param name="productId">id for animation</param>
        void TakeAnimationSnapshoot(string userId, string productId);
        void TakeAnimationSnapshoot(string productId,bool isDirect=true);
        /// <summary>
        /// Ppt mode start showing 
        /// </summary>
        /// <param name="fileInfos">ppt file path and local index info</param>
        void PptStart(IEnumerable<PPTFileParam> fileInfos);

        void PptEnd(int screenIndex);

        void DupPageObjects(int fromScreenIndex, int toScreenIndex, string operation, string objectIds);
        /// <summary>
        /// move curent screen to index
        /// </summary>
        /// <param name="index">target screen index</param>
        void MoveToScreen(int index, bool isClickShowBottonTool, bool isDirect = true);

        void RefreshScreenContent(string screenInfo);
        /// <summary>
        /// get or set current activity is in public class or private class
        /// </summary>
        bool IsBroadcast { get; set; }

        /// <summary>
        /// last selected index
        /// </summary>
        int LastSelectionIndex { get; set; }

        /// <summary>
        /// refresh to the current page
        /// </summary>
        void RefreshCurrentScreen();

        /// <summary>
        /// get the sceen content at target screen index
        /// </summary>
        /// <param name="screenIndex">target screen index</param>
        /// <returns>synced scene content</returns>
        string GetSyncContent(int screenIndex,bool withBackground=true);
       
        /// <summary>
        /// get all sceens content
        /// </summary>
        /// <returns>all scenes</returns>
        string GetSyncContent();

        bool ExportWhiteBoardToImage();


        void SetBackgroundUrl(string url);

        string WhiteBoardPath
        {
            get;
        }

        #region [event handler] 
        event EventHandler<BoardEventArgs> BoardEvent;
        event EventHandler<PreviewEventArgs> Preview;
        event EventHandler<ObjectEventArgs> ObjectAdded;
        event EventHandler<ScreenEventArgs> ScreenAdded;
        event EventHandler<ObjectEventArgs> ObjectErased;
        event EventHandler<ScreenEventArgs> ScreenMovedTo;
        event EventHandler<ObjectEventArgs> ObjectMoved;
        event EventHandler<ObjectEventArgs> ObjectScaled;
        event EventHandler<ObjectEventArgs> ObjectRotated;
        event EventHandler<ObjectEventArgs> ObjectPasted;
        event EventHandler<ObjectEventArgs> ObjectSwapped;
        event EventHandler<ObjectEventArgs> ObjectExported;

        event EventHandler<ObjectEventArgs> ObjectsCopyed;
        event EventHandler<ObjectEventArgs> ObjectsPasted;
        event EventHandler SnapshotGetted;
        event EventHandler ScreenCleared;
        event EventHandler Syncing;
        event EventHandler Synced;
        event EventHandler RefreshCurrentScreenContent;
        event EventHandler SetdownCurAnimation;
        event EventHandler RefreshScreenContentReceived;
        event EventHandler UnDoReceivedEvent;
        event EventHandler BoardSetWindow;
        #endregion
    }
}
