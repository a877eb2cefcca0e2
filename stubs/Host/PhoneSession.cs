// The phone's part, started afresh: each session loads the host, the stand-in and the app into a new collectible
// AssemblyLoadContext, so that every start has fresh static state, and talks to it only through BCL types.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.Loader;

namespace PhoneHost
{
    public sealed class PhoneSession
    {
        readonly Func<string, string> run;
        readonly Func<bool> closed;

        PhoneSession(object[] parts)
        {
            Output = (string) parts[0];
            run = (Func<string, string>) parts[1];
            closed = (Func<bool>) parts[2];
        }

        // What the start printed: the first screen.
        public string Output { get; private set; }

        public bool Closed
        {
            get { return closed(); }
        }

        // Starts the app as the phone does and runs it until it is idle.
        public static PhoneSession Start()
        {
            Assembly host = new SessionContext().LoadFromAssemblyName(new AssemblyName("PhoneHost"));
            return new PhoneSession((object[]) host.GetType("PhoneHost.Driver").GetMethod("Start", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null));
        }

        // Empties the app's isolated store (settings and saved game) so that the next start is a first start.
        public static void ClearStorage()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (string file in store.GetFileNames("*"))
                {
                    store.DeleteFile(file);
                }
            }
        }

        // One user action (a command line); returns all that it printed.
        public string Run(string line)
        {
            return run(line);
        }

        sealed class SessionContext : AssemblyLoadContext
        {
            public SessionContext() : base("PhoneSession", true)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                bool own = name.Name == "PhoneHost" || name.Name == "PhoneStub" || name.Name == "App";
                return own ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
            }
        }
    }
}
