/*
 * Test helpers for WinForms screens. Run executes a body on a new STA thread and rethrows its
 * failure. Get reads a named field, even a private one, through reflection. Pump processes
 * messages for a while. OpenForm finds a visible open form of a type. Drive answers modal dialogs
 * from a timer on the calling thread, trying queued steps in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace GalsaZa.Mono.Tests.Wizard
{
    /// <summary>
    /// Runs WinForms code on its own UI thread and reaches the screens' private controls.
    /// </summary>
    static class Ui
    {
        public static void Run(Action body)
        {
            Exception error = null;
            // An exception on this thread would not fail the test, so it is kept and rethrown,
            // wrapped, after Join.
            Thread thread = new Thread(() => { try { body(); } catch (Exception e) { error = e; } });
            // The apartment must be set before Start; WinForms forms and dialogs need STA.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception("UI thread failed", error);
        }

        public static T Get<T>(object owner, string name)
        {
            // Walks up the base types, because GetField on a derived type does not return private
            // fields declared in a base class.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            // Reached only when no type in the chain declares the field.
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public static void Pump(int milliseconds)
        {
            // For 700 ms this runs about 35 rounds of DoEvents, each followed by a 20 ms sleep.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Answers modal dialogs: every 100 ms the first step not yet done is tried; a step returns
        /// true once it has acted. Dialogs still open after 30 s are closed.
        /// </summary>
        public static System.Windows.Forms.Timer Drive(params Func<bool>[] steps)
        {
            Queue<Func<bool>> queue = new Queue<Func<bool>>(steps);
            DateTime deadline = DateTime.Now.AddSeconds(30);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            // A step can open a modal dialog whose loop fires this timer again; busy makes such
            // nested ticks return at once.
            bool busy = false;
            timer.Tick += (s, e) =>
            {
                if (busy)
                    return;
                busy = true;
                // Only the head step is tried; it stays queued until it returns true, so steps run
                // strictly in order.
                if (queue.Count > 0 && queue.Peek()())
                    queue.Dequeue();
                // The deadline is checked on every tick, even after all steps are done; a copy is
                // closed over because closing changes OpenForms.
                if (DateTime.Now > deadline)
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        form.Close();
                busy = false;
            };
            timer.Start();
            return timer;
        }

        public static T OpenForm<T>() where T : Form
        {
            // Hidden instances are skipped; null when no visible form of that type is open.
            return Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
        }
    }
}
