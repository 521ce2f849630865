/*
 * Runs a set of recurring callbacks and a queue of one-shot actions each time a tick happens,
 * stamping the current time first. Both ExternalTick and OnTimer lead into TickMain, which empties
 * the one-shot queue before it calls the recurring tasks. StartTimer starts a dedicated thread
 * whose body records StartTime. Exceptions thrown during a tick go to RuntimeUtil.ReportException
 * instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;

//スレッド非依存の処理のための同期処理ユーティリティクラス集

namespace Selvotia {
    /// <summary>
    /// 連続的に実行する処理用。
    /// 現在の実装では専用スレッドを使用している
    /// </summary>
    public class ConsecutiveWorkEngine {
        private int _intervalMilliSeconds;
        private Thread _thread;
        private bool _shutdownFlag;
        private DateTime _startTime;
        private DateTime _now;
        private Travis.SynchronizedList<VoidVoidDelegate> _tasks;
        private Queue<Action> _onceExecQueue;
        private int _runCount;

        public ConsecutiveWorkEngine(int intervalMS) {
            _intervalMilliSeconds = intervalMS;
            _tasks = new Travis.SynchronizedList<VoidVoidDelegate>();
            _onceExecQueue = new Queue<Action>();
        }

        public void AddTask(VoidVoidDelegate dg) {
            _tasks.Add(dg);
        }

        public void RemoveTask(VoidVoidDelegate dg) {
            _tasks.Remove(dg);
        }

        /// <summary>
        /// Actions queued here run once, in enqueue order, on the next tick, and are then dropped.
        /// </summary>
        public void AddOnceExec(Action dg) {
            lock (_onceExecQueue) {
                _onceExecQueue.Enqueue(dg);
            }
        }

        //////////////////////////////////////////////////////////////////////

        //こっちはForms非依存タイマ
        public void StartTimer() {
                _thread = new Thread(ThreadMain);
                _thread.Start();
        }

        /// <summary>
        /// Only sets the flag: TickMain still empties the one-shot queue but skips any task not yet
        /// called.
        /// </summary>
        public void End() {
            _shutdownFlag = true;
        }

        public DateTime StartTime {
            get {
                return _startTime;
            }
        }

        public DateTime Now {
            get {
                return _now;
            }
        }

        private void ThreadMain() {
            try {
                _startTime = DateTime.Now;
            }
            catch (Exception ex) {
                RuntimeUtil.ReportException(ex);
            }
        }

        private void OnTimer(object sender, EventArgs args) {
            try {
                if (_shutdownFlag)
                    return;
                TickMain();
            }
            catch (Exception ex) {
                RuntimeUtil.ReportException(ex);
            }
        }

        private void TickMain() {
            _runCount++;

            _now = DateTime.Now;

            // Count is read outside the lock, and only Dequeue is locked, so an action queued by a
            // running action also runs in this same tick.
            while (_onceExecQueue.Count > 0) {
                Action t;
                lock (_onceExecQueue) {
                    t = _onceExecQueue.Dequeue();
                }
                t();
            }

            // The flag is checked before each task, so End called from inside one task stops the
            // tasks after it.
            foreach (VoidVoidDelegate dg in _tasks.ReadOnlyArray) {
                if (!_shutdownFlag)
                    dg();
            }
        }

        public void ExternalTick() {
            try {
                TickMain();
            }
            catch (Exception ex) {
                RuntimeUtil.ReportException(ex);
            }
        }

    }


}
