// Stand-in for the Twitch chat server that TwitchManager talks to: a loopback IRC-style server that takes the PASS/NICK login, JOIN and PART, relays PRIVMSG within a channel, answers PING, and lets a test or the host speak as a viewer (Say).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TwitchChat
{
    /// <summary>
    /// Unlike the Twitch chat server, which checks the OAuth token against the account, IsAccepted
    /// here only checks the token's shape, so any non-empty oauth: token logs in under any nick.
    /// </summary>
    public sealed class ChatServer : IDisposable
    {
        /// <summary>The name the server gives itself in the prefix of its own lines.</summary>
        public const string ServerName = "chat.localhost";

        private const string k_oauthPrefix = "oauth:";

        private readonly TcpListener m_listener;
        private readonly List<Client> m_clients = new List<Client>();
        private readonly object m_lock = new object();
        private readonly CancellationTokenSource m_stop = new CancellationTokenSource();

        private ChatServer(TcpListener a_listener)
        {
            m_listener = a_listener;
        }

        /// <summary>The port the server listens on, on 127.0.0.1.</summary>
        public int Port
        {
            get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
        }

        /// <summary>The channels some logged-in client has joined.</summary>
        public IReadOnlyList<string> Channels
        {
            get
            {
                HashSet<string> channels = new HashSet<string>();
                lock (m_lock)
                {
                    foreach (Client client in m_clients)
                    {
                        channels.UnionWith(client.Channels);
                    }
                }
                return new List<string>(channels);
            }
        }

        /// <summary>Starts listening on 127.0.0.1; port 0 takes a free port (read it back from Port).</summary>
        public static ChatServer Start(int a_port = 0)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, a_port);
            listener.Start();
            ChatServer server = new ChatServer(listener);
            Task.Run(server.AcceptLoop);
            return server;
        }

        /// <summary>A viewer writes a_text in every joined channel.</summary>
        public void Say(string a_user, string a_text)
        {
            string nick = a_user.ToLowerInvariant();
            foreach (Client client in Snapshot())
            {
                foreach (string channel in client.Channels)
                {
                    client.Send(":" + nick + "!" + nick + "@" + nick + "." + ServerName + " PRIVMSG " + channel + " :" + a_text);
                }
            }
        }

        /// <summary>Closes the listener and every connection.</summary>
        public void Stop()
        {
            m_stop.Cancel();
            m_listener.Stop();
            foreach (Client client in Snapshot())
            {
                client.Close();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private List<Client> Snapshot()
        {
            lock (m_lock)
            {
                return new List<Client>(m_clients);
            }
        }

        private async Task AcceptLoop()
        {
            while (!m_stop.IsCancellationRequested)
            {
                TcpClient tcp;
                try
                {
                    tcp = await m_listener.AcceptTcpClientAsync(m_stop.Token);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    return;
                }

                Client client = new Client(tcp);
                lock (m_lock)
                {
                    m_clients.Add(client);
                }
                _ = Task.Run(() => ClientLoop(client));
            }
        }

        private async Task ClientLoop(Client a_client)
        {
            try
            {
                while (!m_stop.IsCancellationRequested)
                {
                    string line = await a_client.Reader.ReadLineAsync(m_stop.Token);
                    if (line == null)
                    {
                        break;
                    }
                    if (line.Length > 0 && !Handle(a_client, line))
                    {
                        break;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                lock (m_lock)
                {
                    m_clients.Remove(a_client);
                }
                a_client.Close();
            }
        }

        /// <summary>Handles one client line; false closes the connection.</summary>
        private bool Handle(Client a_client, string a_line)
        {
            string command;
            string target;
            string trailing;
            Parse(a_line, out command, out target, out trailing);

            switch (command)
            {
                case "PASS":
                    a_client.Pass = target.Length > 0 ? target : trailing;
                    return true;

                case "NICK":
                    a_client.Nick = (target.Length > 0 ? target : trailing).ToLowerInvariant();
                    if (!IsAccepted(a_client.Pass))
                    {
                        a_client.Send(":" + ServerName + " NOTICE * :Login authentication failed");
                        return false;
                    }
                    a_client.Registered = true;
                    a_client.Send(":" + ServerName + " 001 " + a_client.Nick + " :Welcome, GLHF!");
                    a_client.Send(":" + ServerName + " 376 " + a_client.Nick + " :>");
                    return true;

                case "PING":
                    a_client.Send(":" + ServerName + " PONG " + ServerName + " :" + (trailing.Length > 0 ? trailing : target));
                    return true;

                case "PONG":
                    return true;

                case "QUIT":
                    return false;
            }

            if (!a_client.Registered)
            {
                // Anything else before the login ends the connection, as the chat server does.
                return false;
            }

            switch (command)
            {
                case "JOIN":
                    foreach (string channel in SplitChannels(target))
                    {
                        a_client.Join(channel);
                        a_client.Send(a_client.Prefix + " JOIN " + channel);
                        a_client.Send(":" + a_client.Nick + "." + ServerName + " 353 " + a_client.Nick + " = " + channel + " :" + a_client.Nick);
                        a_client.Send(":" + a_client.Nick + "." + ServerName + " 366 " + a_client.Nick + " " + channel + " :End of /NAMES list");
                    }
                    return true;

                case "PART":
                    foreach (string channel in SplitChannels(target))
                    {
                        if (a_client.Part(channel))
                        {
                            a_client.Send(a_client.Prefix + " PART " + channel);
                        }
                    }
                    return true;

                case "PRIVMSG":
                    string relayed = a_client.Prefix + " PRIVMSG " + target + " :" + trailing;
                    foreach (Client other in Snapshot())
                    {
                        if (other != a_client && other.IsIn(target))
                        {
                            other.Send(relayed);
                        }
                    }
                    return true;

                default:
                    a_client.Send(":" + ServerName + " 421 " + a_client.Nick + " " + command + " :Unknown command");
                    return true;
            }
        }

        /// <summary>Any non-empty "oauth:" token logs in.</summary>
        private bool IsAccepted(string a_pass)
        {
            if (string.IsNullOrEmpty(a_pass) || !a_pass.StartsWith(k_oauthPrefix, StringComparison.OrdinalIgnoreCase) || a_pass.Length == k_oauthPrefix.Length)
            {
                return false;
            }
            return true;
        }

        private static IEnumerable<string> SplitChannels(string a_target)
        {
            foreach (string channel in a_target.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                yield return channel.ToLowerInvariant();
            }
        }

        /// <summary>Splits "[:prefix] COMMAND target :trailing"; missing parts are empty.</summary>
        private static void Parse(string a_line, out string a_command, out string a_target, out string a_trailing)
        {
            a_command = string.Empty;
            a_target = string.Empty;
            a_trailing = string.Empty;

            string line = a_line;
            if (line.StartsWith("@") || line.StartsWith(":"))
            {
                int end = line.IndexOf(' ');
                if (end < 0)
                {
                    return;
                }
                line = line.Substring(end + 1);
            }

            int trailingStart = line.IndexOf(" :", StringComparison.Ordinal);
            if (trailingStart >= 0)
            {
                a_trailing = line.Substring(trailingStart + 2);
                line = line.Substring(0, trailingStart);
            }

            string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 0)
            {
                a_command = parts[0].ToUpperInvariant();
            }
            if (parts.Length > 1)
            {
                a_target = parts[1];
            }
        }

        private sealed class Client
        {
            private readonly TcpClient m_tcp;
            private readonly Stream m_stream;
            private readonly HashSet<string> m_channels = new HashSet<string>();
            private readonly object m_writeLock = new object();

            public Client(TcpClient a_tcp)
            {
                m_tcp = a_tcp;
                m_tcp.NoDelay = true;
                m_stream = a_tcp.GetStream();
                Reader = new StreamReader(m_stream, new UTF8Encoding(false));
            }

            public StreamReader Reader { get; }
            public string Pass { get; set; }
            public string Nick { get; set; } = string.Empty;
            public bool Registered { get; set; }

            public string Prefix
            {
                get { return ":" + Nick + "!" + Nick + "@" + Nick + "." + ServerName; }
            }

            public List<string> Channels
            {
                get
                {
                    lock (m_channels)
                    {
                        return new List<string>(m_channels);
                    }
                }
            }

            public void Join(string a_channel)
            {
                lock (m_channels)
                {
                    m_channels.Add(a_channel);
                }
            }

            public bool Part(string a_channel)
            {
                lock (m_channels)
                {
                    return m_channels.Remove(a_channel);
                }
            }

            public bool IsIn(string a_channel)
            {
                lock (m_channels)
                {
                    return m_channels.Contains(a_channel.ToLowerInvariant());
                }
            }

            public void Send(string a_line)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(a_line + "\r\n");
                lock (m_writeLock)
                {
                    try
                    {
                        m_stream.Write(bytes, 0, bytes.Length);
                    }
                    catch (IOException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }

            public void Close()
            {
                m_tcp.Close();
            }
        }
    }
}
