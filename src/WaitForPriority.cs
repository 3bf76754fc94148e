using System;
using System.Windows;
using System.Windows.Threading;

namespace ToolboxConfiguration
{
    public class WaitForPriority
    {
        /// <summary>
        /// Pumps a nested frame until the dispatcher reaches work at the given priority, or for at
        /// most 3000 ms. Returns false on timeout. The caller must be on a thread with a running
        /// Dispatcher.
        /// </summary>
        public static bool Wait(DispatcherPriority priority)
        {
            // Create new nested message pump.
            TimeoutFrame nestedFrame = new TimeoutFrame();
            // Send priority lets the timeout end the frame even while higher-priority work keeps
            // the queue busy.
            FrameTimer timer = new
            FrameTimer(nestedFrame, 3000,
            TimeoutFrameOperationInstance,
            DispatcherPriority.Send);
            
            timer.Start();
            
            // Dispatch a callback to the current message queue, when getting called,
            // this callback will end the nested message loop.
            // Note that the priority of this callback should be lower than the that of
            // the event you want to wait for.
            DispatcherOperation exitOperation = Dispatcher.CurrentDispatcher.BeginInvoke(
            priority, ExitFrameOperationInstance, nestedFrame);
            
            // Pump a nested message loop, the nested message loop will end immediately
            // as soon as the requested event is handled.
            Dispatcher.PushFrame(nestedFrame);

            // When the timer ended the frame, the queued exit operation is still pending and is
            // aborted so it cannot run later.
            if (exitOperation.Status != DispatcherOperationStatus.Completed)
            {
                // Exit operation didn't run yet, abort it.
                exitOperation.Abort();
            }

            // When the exit operation ended the frame, the timer is stopped so it cannot fire
            // after Wait returns.
            if (!timer.IsCompleted)
            {
                // Timer didn't fire yet, stop it.
                timer.Stop();
            }

            return !nestedFrame.TimedOut;
        }
        
        private static object ExitFrameOperation(object obj)
        {
            // The argument must be a DispatcherFrame, otherwise the as-cast yields null and this
            // throws.
            DispatcherFrame f = obj as DispatcherFrame;
            f.Continue = false;

            // Exit the nested message loop.
            return null;
        }

        private static object TimeoutFrameOperation(object obj)
        {
            TimeoutFrame f = obj as TimeoutFrame;
            f.Continue = false;
            f.TimedOut = true;
            
            // Exit the nested message loop.
            return null;
        }
        
        /// <summary>
        /// These are static instances, so every Wait call reuses the same delegates.
        /// </summary>
        static readonly DispatcherOperationCallback ExitFrameOperationInstance = 
        new DispatcherOperationCallback(ExitFrameOperation);
        
        static readonly DispatcherOperationCallback TimeoutFrameOperationInstance =
        new DispatcherOperationCallback(TimeoutFrameOperation);

        private class TimeoutFrame : DispatcherFrame
        {
            public bool TimedOut
            {
                get { return _timed_out; }
                set { _timed_out = value; }
            }

            private bool _timed_out;
        }

        private class FrameTimer : DispatcherTimer
        {
            public FrameTimer(DispatcherFrame frame, int milliseconds, 
                DispatcherOperationCallback callback, DispatcherPriority priority)
                : base(priority)
            {
                _frame = frame;
                _callback = callback;

                this.Interval = TimeSpan.FromMilliseconds(milliseconds);
                this.Tick += OnTick;
            }

            public DispatcherFrame Frame { get { return _frame; } }
            public bool IsCompleted { get { return _is_completed; } }

            /// <summary>
            /// The timer stops itself before calling back, so each FrameTimer fires at most once.
            /// </summary>
            private void OnTick(object sender, EventArgs args)
            {
                _is_completed = true;
                this.Stop();
                _callback(_frame);
            }

            private DispatcherFrame _frame;
            private DispatcherOperationCallback _callback;
            private bool _is_completed = false;
        }
    }
}
