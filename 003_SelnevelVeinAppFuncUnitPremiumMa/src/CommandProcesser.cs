/*
 * Runs queued IExecuteCommand objects one at a time on the caller's thread. A run stops at the
 * first command that returns false, or when Cancel is called from another thread. Callers either
 * enqueue with AddCommand and call Execute(), or pass one command to Execute(command), which first
 * discards anything queued. syncObj_Execute serializes runs against enqueue and clear,
 * syncObj_Cancel guards the current command and the cancel flag, and syncObj_Queue guards the
 * queue. executeEvent stays reset during a run, so Dispose can cancel and wait for the run to end.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// 実行すべきコマンドを格納しているキューをもとに
    /// コマンドを実行する機能を持つクラスです。
    /// Dispose メソッドが呼ばれたとき、実行中のコマンドがすべて完了した時点で処理が終了します。
    /// 他の実行中のスレッドから Cancel() メソッドを呼ぶことにより実行中の処理をキャンセルします。
    /// </summary>
    internal class CommandProcesser : IDisposable
    {
        /// <summary>
        /// Set by the first Dispose call, so any later call returns at once.
        /// </summary>
        private bool isDisposed;

        /// <summary>キュー</summary>
        private Queue<IExecuteCommand> queue;

        /// <summary>現在実行中のコマンド</summary>
        private IExecuteCommand currentCommand;

        /// <summary>排他処理用オブジェクト:キュー</summary>
        private readonly object syncObj_Queue;
        /// <summary>排他処理用オブジェクト:キャンセル用</summary>
        private readonly object syncObj_Cancel;
        /// <summary>排他処理用オブジェクト:Dispose用</summary>
        private readonly object syncObj_Dispose;
        /// <summary>排他処理用オブジェクト:Execute用</summary>
        private readonly object syncObj_Execute;

        /// <summary>処理終了時に通知されるイベント</summary>
        private ManualResetEvent executeEvent;

        /// <summary>
        /// このクラスのインスタンスを初期化する
        /// </summary>
        public CommandProcesser()
        {
            isDisposed = false;
            queue = new Queue<IExecuteCommand>();
            currentCommand = null;

            syncObj_Queue = new object();
            syncObj_Cancel = new object();
            syncObj_Dispose = new object();
            syncObj_Execute = new object();

            // Starts signaled, so a Dispose before any Execute does not block in WaitOne.
            executeEvent = new ManualResetEvent(true);
            IsCanceled = false;
        }

        #region IDisposable

        /// <summary>
        /// 解放処理を行う
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 解放処理を行う
        /// </summary>
        /// <param name="disposing">自身に対する破棄かどうか</param>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;

            if (disposing)
            {
                lock (syncObj_Dispose)
                {
                    // Cancel sets the flag and cancels the running command, then WaitOne blocks
                    // until SyncExecute sets the event at the end of its run. After the event is
                    // disposed, a later SyncExecute finds null and returns false.
                    Cancel();
                    if (executeEvent != null)
                    {
                        executeEvent.WaitOne();
                        executeEvent.Dispose();
                        executeEvent = null;
                    }
                }

                lock (syncObj_Queue)
                {
                    // With the queue null, the Sync helpers treat it as empty: the count is 0,
                    // enqueue is ignored and dequeue returns null.
                    queue = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// キューにあるコマンド数を取得する
        /// </summary>
        public int CommandCount
        {
            get { return SyncQueueCount; }
        }

        /// <summary>
        /// キャンセルが要求されたかどうかを取得する
        /// </summary>
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// 新たに実行するコマンドをキューに追加する
        /// </summary>
        /// <param name="command">実行するコマンド</param>
        public void AddCommand(IExecuteCommand command)
        {
            lock (syncObj_Execute)
            {
                SyncQueueEnqueue(command);
            }
        }

        /// <summary>
        /// キューに残っているコマンドを消去する
        /// </summary>
        public void ClearCommand()
        {
            lock (syncObj_Execute)
            {
                SyncQueueClear();
            }
        }

        /// <summary>
        /// コマンドを実行する
        /// 同時に実行することはできず、他の実行中のスレッドがある場合、全ての処理が終わるまで待機する
        /// </summary>
        /// <param name="command">実行するコマンド</param>
        /// <returns>
        /// 正常に終了:true
        /// 異常が発生:false
        /// </returns>
        public bool Execute(IExecuteCommand command)
        {
            // Clearing first means only the given command runs. Clear, add and run each take
            // syncObj_Execute separately, so another thread can enqueue between them.
            ClearCommand();
            AddCommand(command);
            return Execute();
        }

        /// <summary>
        /// コマンドを実行する
        /// 同時に実行することはできず、他の実行中のスレッドがある場合、全ての処理が終わるまで待機する
        /// </summary>
        /// <returns>
        /// 正常に終了:true
        /// 異常が発生:false（又は処理のキャンセル）
        /// </returns>
        public bool Execute()
        {
            lock (syncObj_Execute)
            {
                return SyncExecute();
            }
        }

        /// <summary>
        /// コマンドを実行する
        /// </summary>
        /// <returns>
        /// 正常に終了:true
        /// 異常が発生:false
        /// </returns>
        private bool SyncExecute()
        {
            // A disposed processor, whose event is null, returns false; otherwise the event is
            // reset so Dispose waits until this run finishes.
            lock (syncObj_Dispose)
            {
                if (executeEvent == null)
                {
                    return false;
                }
                executeEvent.Reset();
            }

            bool result = true;

            // CommandCount is read on every pass, so the run ends when the queue is empty.
            while (CommandCount > 0)
            {


                // The cancel check and the dequeue share syncObj_Cancel, so Cancel either sees
                // this command as current or the loop sees IsCanceled before starting it.
                lock (syncObj_Cancel)
                {
                    if (IsCanceled)
                    {
                        result = false;
                        break;
                    }
                    currentCommand = SyncQueueDequeue();
                    if (currentCommand == null)
                    {
                        // A null entry, or a queue emptied in the meantime, goes back to the count
                        // check.
                        continue;
                    }
                }


                // The command runs outside the cancel lock, so Cancel can reach
                // currentCommand.Cancel while Execute is still running.
                result = currentCommand.Execute();


                lock (syncObj_Cancel)
                {
                    currentCommand = null;
                }


                // The first failure stops the run, and the commands still queued are discarded
                // below.
                if (!result)
                {
                    break;
                }
            }

            // エラーなどにより、処理を中断した場合、キューを消去する
            SyncQueueClear();
            // A Cancel made while no run is active leaves IsCanceled set, so the next run with
            // queued commands stops before its first command and returns false. In every case the
            // flag is cleared here.
            IsCanceled = false;

            // Releases any Dispose waiting in WaitOne.
            executeEvent.Set();

            // A run with an empty queue returns true.
            return result;

        }

        /// <summary>
        /// 現在実行中のコマンドがある場合、そのコマンドのキャンセル動作を発行する
        /// </summary>
        public void Cancel()
        {
            lock (syncObj_Cancel)
            {
                // The flag is set even when no command is running.
                IsCanceled = true;
                if (currentCommand != null)
                {
                    currentCommand.Cancel();
                }
            }
        }

        #region シンクロナイザ（内部処理用排他制御メソッド）

        /// <summary>
        /// キューにあるオペレーション数
        /// </summary>
        private int SyncQueueCount
        {
            get
            {
                lock (syncObj_Queue)
                {
                    if (queue != null)
                    {
                        return queue.Count;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// コマンドをキューに追加
        /// </summary>
        /// <param name="command">命令文</param>
        private void SyncQueueEnqueue(IExecuteCommand command)
        {
            lock (syncObj_Queue)
            {
                if (queue != null)
                {
                    queue.Enqueue(command);
                }
            }
        }

        /// <summary>
        /// コマンドを消去し取得
        /// </summary>
        /// <returns>命令文</returns>
        private IExecuteCommand SyncQueueDequeue()
        {
            lock (syncObj_Queue)
            {
                if (queue != null && queue.Count > 0)
                {
                    return queue.Dequeue();
                }
            }
            return null;
        }

        /// <summary>
        /// コマンドの消去
        /// </summary>
        private void SyncQueueClear()
        {
            lock (syncObj_Queue)
            {
                if (queue != null)
                {
                    queue.Clear();
                }
            }
        }

        #endregion

    }
}
