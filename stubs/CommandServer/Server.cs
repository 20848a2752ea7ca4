// Stand-in for the command server that sends the settings to the connected phone. The real
// server is not here: this one keeps the settings and the connection state, and sends nothing.
namespace CommandServer
{
    public class Server
    {
        /// <summary>
        /// The running server, which UpdateSettings hands new settings to.
        /// </summary>
        private static Server running;

        private ServerSettings settings;
        private bool clientConnected;

        public Server(ServerSettings settings)
        {
            this.settings = settings;
            running = this;
        }

        public void Stop()
        {
            clientConnected = false;
            if (running == this)
            {
                running = null;
            }
        }

        public void ClientConnected(bool connected)
        {
            clientConnected = connected;
        }

        public static void UpdateSettings(ServerSettings settings)
        {
            if (running != null)
            {
                running.settings = settings;
            }
        }
    }
}
