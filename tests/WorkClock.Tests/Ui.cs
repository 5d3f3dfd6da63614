using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WorkClock.Tests
{
    /// <summary>
    /// Runs the tests' Windows Forms work on one STA thread, as the program runs it on its own.
    /// </summary>
    public static class Ui
    {
        private static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() => { foreach (Action a in _queue.GetConsumingEnumerable()) a(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _queue.Add(() => { try { action(); } catch (Exception e) { error = e; } done.Set(); });
                done.Wait();
            }
            if (error != null)
                throw new Exception("On the UI thread: " + error.Message, error);
        }

        /// <summary>
        /// Runs action, handing each form it shows whose type is named formType to answer, as a
        /// user answers a dialog.
        /// </summary>
        public static void Answering(string formType, Action<Form> answer, Action action)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f.GetType().Name == formType) answer(f);
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
        }

        /// <summary>
        /// Runs action, closing each message box it shows; gives the boxes' captions.
        /// </summary>
        public static List<string> ClosingMessageBoxes(Action action)
        {
            List<string> shown = new List<string>();
            Answering("MessageBoxForm", f => { shown.Add(f.Text); f.Close(); }, action);
            return shown;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }
    }
}
