using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MeadeMount;

namespace ASCOM.UniversalMeade.Tests
{
    /// <summary>
    /// Starts a stand-in mount on a COM number of its own and creates the driver as the host does,
    /// with the port taken from the settings; disconnects, disposes and stops all afterwards.
    /// </summary>
    public abstract class MountedTelescope : IDisposable
    {
        private static int nextCom = 60;
        private readonly List<Mount> mounts = new List<Mount>();
        protected Telescope telescope;

        protected int StartMount(string product, char alignment = 'A')
        {
            var mount = new Mount(product, alignment);
            mount.Start(nextCom);
            mounts.Add(mount);
            return nextCom++;
        }

        protected Telescope Connect(string product, char alignment = 'A')
        {
            Release();
            Properties.Settings.Default.ComPort = "COM" + StartMount(product, alignment);
            telescope = new Telescope();
            telescope.Connected = true;
            return telescope;
        }

        private void Release()
        {
            if (telescope == null)
                return;
            telescope.Connected = false;
            telescope.Dispose();
            telescope = null;
        }

        public void Dispose()
        {
            Release();
            foreach (Mount mount in mounts)
                mount.Stop();
        }

        /// <summary>Runs call while a timer hands each form that it opens to onShown, and counts them.</summary>
        protected static int WhileShown(Action call, Action<Form> onShown)
        {
            int shown = 0;
            using (var timer = new Timer { Interval = 300 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        shown++;
                        onShown(form);
                    }
                };
                timer.Start();
                call();
            }
            return shown;
        }
    }
}
