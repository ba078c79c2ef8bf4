/*
 * Wraps the AnswersCollection keypad calls behind one shared instance. StartVote initializes the
 * library, enumerates receivers, opens each one, registers CallbackFun and starts collection.
 * CallbackFun then relays every answer message to the handlers attached to VoteCallbackEvent.
 * StartVote must run before the parameterless TB_CloseDevice, because that method stops and closes
 * the handles StartVote opened, including the one last stored in _device.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TraceBoard.Vote.HSJC;

namespace TraceBoard.Vote
{
    public class VoteHelper
    {
        private static VoteHelper _instance; // 单例，用于表决器相关操作
        public delegate void VoteCallback(int device, AnswersCollection.CALLBACK_MSG msg, int param1, string param2); // 表决器答题回调委托
        private VoteCallback voteCallback; // 表决器答题回调事件
        /// <summary>
        /// Kept in a field so the delegate passed to TB_SetCallbackAddr stays referenced by this
        /// instance after StartVote returns.
        /// </summary>
        private AnswersCollection.CallbackDelegate DeleFun;
        private int _device; // 当前使用的表决器设备
        private List<int> _openDevices = new List<int>(); // 已打开的表决器设备
        private VoteHelper()
        {

        }

        // 属性访问器，返回VoteHelper类型的实例，如果实例为空先实例化
        public static VoteHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VoteHelper();
                }
                return _instance;
            }
        }

        // 触发事件VoteCallbackEvent的添加或删除，需要保证该成员是Lock的
        public event VoteCallback VoteCallbackEvent
        {
            add
            {
                // Lock-free subscribe: combine with the snapshot and swap it in only if
                // voteCallback still equals that snapshot. If another thread changed it meanwhile,
                // CompareExchange returns the newer value and the loop retries with it.
                VoteCallback current = voteCallback;
                VoteCallback snapshot;
                do
                {
                    snapshot = current;
                    VoteCallback updated = (VoteCallback)Delegate.Combine(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<VoteCallback>(ref voteCallback, updated, snapshot);
                }
                while (current != snapshot);
            }
            remove
            {
                VoteCallback current = voteCallback;
                VoteCallback snapshot;
                do
                {
                    snapshot = current;
                    // Same retry loop as add, using Delegate.Remove; removing a handler that is
                    // not attached leaves the list unchanged.
                    VoteCallback updated = (VoteCallback)Delegate.Remove(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<VoteCallback>(ref voteCallback, updated, snapshot);
                }
                while (current != snapshot);
            }
        }

        // 开启表决器进行答题
        public void StartVote()
        {
            DeleFun = new AnswersCollection.CallbackDelegate(CallbackFun);
            AnswersCollection.TB_Init();
            StringBuilder namesBuffer = new StringBuilder(256);
            int deviceCount = AnswersCollection.TB_EnumDevices(namesBuffer);
            // Zero or a negative count means no receivers, so nothing is opened or started.
            if (deviceCount <= 0)
                return;

            string names = namesBuffer.ToString();
            // Names come back separated by semicolons; "A;B;" gives "A", "B" and an empty entry,
            // which the trim check skips.
            string[] arrDeviceNames = names.Split(';');
            List<int> listOpenDevices = new List<int>();
            foreach (string name in arrDeviceNames)
            {
                if (name.Trim() != string.Empty)
                {
                    int device = AnswersCollection.TB_OpenDevice(name.Trim());
                    if (device > 0)
                    {
                        listOpenDevices.Add(device);
                        _openDevices.Add(device);
                    }

                }
            }

            AnswersCollection.TB_SetCallbackAddr(DeleFun);
            foreach (int device in listOpenDevices)
            {
                // Overwritten on each pass, so after the loop _device holds the last started
                // handle. If a start fails, the loop stops and _device keeps that handle, while
                // later devices stay unstarted.
                this._device = device;
                int started = AnswersCollection.TB_Start(device);
                if (started <= 0)
                {
                    return;
                }
            }
        }

        public void TB_CloseDevice()
        {
            foreach (int device in _openDevices)
            {
                if (device != _device)
                {
                    AnswersCollection.TB_Stop(device);
                    AnswersCollection.TB_CloseDevice(device);
                }
            }
            _openDevices.Clear();
            AnswersCollection.TB_Stop(_device);
            AnswersCollection.TB_CloseDevice(_device);
        }

        public void TB_Stop(int iDevice)
        {
            AnswersCollection.TB_Stop(iDevice);
        }

        public void TB_CloseDevice(int iDevice)
        {
            AnswersCollection.TB_CloseDevice(iDevice);
        }

        private void CallbackFun(int iDevice, AnswersCollection.CALLBACK_MSG msg, int param1, string param2) // 答题回调函数
        {
            // With no subscribers the message is dropped.
            VoteCallback handler = voteCallback;
            if (handler != null)
            {
                handler(iDevice, msg, param1, param2);
            }
        }
    }
}
