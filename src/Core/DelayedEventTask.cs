/*
 * Runs a callback after a delay, with the rule that only the latest request survives. Each new
 * reservation marks every pending one cancelled. A thread-pool timer fires every 100 ms from the
 * start and, under the instance lock, drops cancelled entries and runs due ones on the timer
 * thread. ShutDown stops new reservations, can run the pending uncancelled tasks at once, then
 * disposes the timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Selvotia.Core {
    /// <summary>
    /// ある一連の処理が終わった後に、遅延実行するコードを登録する仕掛け
    /// 一定時間内にあらたなタスクが登録されたとき、以前のタスクはキャンセルする
    /// </summary>
    public class DelayedEventTask {
        private class Element {
            public DateTime scheduleTime;
            public bool cancelled;
            public VoidVoidDelegate task;
        }

        private bool _shutdownFlag;
        private List<Element> _tasks;
        private Timer _timer;

        public DelayedEventTask() {
            _tasks = new List<Element>();
            _timer = new Timer(new TimerCallback(TickMain), null, 0, 100);
        }

        public void CancelPreviousAndReserve(int delay_time, VoidVoidDelegate task) {
            if (_shutdownFlag)
                return;
            Element e = new Element();
            // Uses local clock time. With a 500 ms delay reserved at t and another reserved at
            // t+200, only the second runs, at the first tick after about t+700.
            e.scheduleTime = System.DateTime.Now.Add(TimeSpan.FromMilliseconds(delay_time));
            e.task = task;

            lock (this) {
                // Marks the older entries instead of removing them; the next tick removes them.
                foreach (Element oe in _tasks)
                    oe.cancelled = true;
                _tasks.Add(e);
            }
        }

        public void ShutDown(bool flush_tasks) {
            // Set before flushing, so reservations made afterwards, including any from inside a
            // flushed task, are dropped.
            _shutdownFlag = true;
            lock (this) {
                if (flush_tasks) {
                    foreach (Element e in _tasks) {
                        if (!e.cancelled)
                            e.task();
                    }
                }
                _tasks.Clear();
            }
            _timer.Dispose();
        }

        private void TickMain(object unused) {
            lock (this) {
                DateTime now = System.DateTime.Now;
                // Walks backwards so RemoveAt does not shift entries that have not been visited
                // yet. The task runs while the lock is held, so a reservation from another thread
                // waits until the task returns.
                for (int i = _tasks.Count - 1; i >= 0; i--) {
                    if (_shutdownFlag)
                        break;
                    Element e = _tasks[i];
                    double rem = e.scheduleTime.Subtract(now).TotalMilliseconds;
                    if (e.cancelled) {
                        _tasks.RemoveAt(i);
                    } else if (rem < 0) {
                        e.task();
                        _tasks.RemoveAt(i);
                    }
                }
            }
        }
    }
}
