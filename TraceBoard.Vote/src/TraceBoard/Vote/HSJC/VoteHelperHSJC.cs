/*
 * Drives the keypad library for a single receiver. StartVote initializes it, opens each enumerated
 * name and keeps one handle, registers CallbackFun, sets single-answer work mode and starts
 * collection. CallbackFun then relays each answer message to the handlers on VoteCallbackEvent.
 * The stop and close methods all act on the stored handle, so StartVote has to run first.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TraceBoard.Vote.HSJC
{
    public class VoteHelperHSJC
    {
        public delegate void VoteCallback(int device, AnswersCollection.CALLBACK_MSG msg, int param1, string param2); // 表决器答题回调委托
        private VoteCallback voteCallback; // 表决器答题回调事件
        /// <summary>
        /// Kept in a field so the callback registered in StartVote stays referenced by this
        /// instance.
        /// </summary>
        private AnswersCollection.CallbackDelegate DeleFun;
        private int _device; // 当前使用的表决器设备
        private static VoteHelperHSJC _instance; // 单例，用于表决器相关操作
        private VoteHelperHSJC()
        {

        }

        // 属性访问器，返回VoteHelperHSJC类型的实例，如果实例为空先实例化
        public static VoteHelperHSJC Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VoteHelperHSJC();
                }
                return _instance;
            }
        }

        // 触发事件VoteCallbackEvent的添加或删除，需要保证该成员是Lock的
        public event VoteCallback VoteCallbackEvent
        {
            add
            {
                // Lock-free subscribe: the swap succeeds only if voteCallback is still the
                // snapshot. Otherwise the loop retries with the value CompareExchange returned.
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
                    // Same retry loop as add, using Delegate.Remove to take the handler out.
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
            // Zero or a negative count means no receivers, and the method then opens and starts
            // nothing.
            if (deviceCount <= 0)
                return;

            string names = namesBuffer.ToString();
            string[] arrDeviceNames = names.Split(';');
            bool opened = false;
            foreach (string name in arrDeviceNames)
            {
                if (name.Trim() != string.Empty)
                {
                    // Each open replaces _device whatever it returns, so with names "A;B" only B's
                    // handle is configured and started.
                    if (opened)
                        AnswersCollection.TB_CloseDevice(this._device);
                    this._device = AnswersCollection.TB_OpenDevice(name.ToString());
                    opened = true;
                }
            }

            AnswersCollection.TB_SetCallbackAddr(DeleFun);
            // Work mode is set on the same handle after the callback is registered and before
            // collection starts.
            AnswersCollection.TB_SetWorkMode(this._device, TBModeDef.TB_MODE_SINGLE, "", 3000);
            AnswersCollection.TB_Start(this._device);
        }

        public void TB_CloseDevice()
        {
            // Stops collection first, then releases the handle kept from StartVote.
            AnswersCollection.TB_Stop(_device);
            AnswersCollection.TB_CloseDevice(_device);
        }

        public void TB_Stop(int iDevice)
        {
            // Stops the handle kept from StartVote.
            AnswersCollection.TB_Stop(_device);
        }

        public void TB_CloseDevice(int iDevice)
        {
            AnswersCollection.TB_CloseDevice(_device);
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
