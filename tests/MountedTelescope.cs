using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using ASCOM.Utilities;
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

        /// <summary>A bare line on COM com that plays a mount with odd answers: it reads all that the
        /// driver sends, and after each byte in triggers writes the reply at the same index.</summary>
        internal static TcpListener Answering(int com, string triggers, params string[] replies)
        {
            var listener = new TcpListener(IPAddress.Loopback, Serial.TcpPortBase + com);
            listener.Start();
            Task.Run(() =>
            {
                using (TcpClient mount = listener.AcceptTcpClient())
                {
                    NetworkStream line = mount.GetStream();
                    int b;
                    while ((b = line.ReadByte()) >= 0)
                    {
                        int answer = triggers.IndexOf((char)b);
                        if (answer < 0)
                            continue;
                        byte[] reply = Encoding.GetEncoding(28591).GetBytes(replies[answer]);
                        line.Write(reply, 0, reply.Length);
                    }
                }
            });
            return listener;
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
