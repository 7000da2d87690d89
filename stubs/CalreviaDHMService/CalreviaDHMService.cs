// Stand-in for the multi-screen helper process that the SDK starts; the real one is a server
// that commands the other machines of a multi-screen setup and is not rebuilt. It serves the pipe
// named by its argument to any number of clients, answers their msclient_cmd commands on its own
// state, and plays the server itself: found at this machine's loopback address, echoing the
// messages it is sent. Each client that starts is a registered client: the other started clients
// are told when it registers and when it stops or leaves, and when a client uninitializes the
// service the others are told the server disconnected before the helper ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using FenreRen.Impl;
using IxraVia;
using IxraVia.Impl;

public class CalreviaDHMService
{
    public const int ERR_NO_SERVER_FOUND = 1;
    public const int ERR_NOT_STARTED = 2;

    private readonly List<Client> clients = new List<Client>();
    private int sessionCount;

    private class Client
    {
        public Stream pipe;
        public string ssid;
        public bool started;
        public int port = 7788;
        public string name = "";
    }

    /// <summary>
    /// CalreviaDHMService.exe PIPE-NAME
    /// </summary>
    public static void Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: CalreviaDHMService.exe PIPE-NAME");
            Environment.Exit(2);
        }
        new CalreviaDHMService().Serve(args[0]);
    }

    private void Serve(string pipeName)
    {
        Console.WriteLine("CalreviaDHMService: waiting on pipe " + pipeName);
        while (true)
        {
            NamedPipeServerStream server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
            server.WaitForConnection();
            Client client = new Client();
            client.pipe = server;
            client.ssid = "S-" + Interlocked.Increment(ref sessionCount);
            lock (clients)
            {
                clients.Add(client);
            }
            Thread reader = new Thread(() => Read(client));
            reader.Start();
        }
    }

    private void Read(Client client)
    {
        byte kind;
        byte[] payload;
        while ((payload = CNamedPipeClient.ReadFrame(client.pipe, out kind)) != null)
        {
            if (kind == CNamedPipeClient.FRAME_TEXT)
                Answer(client, CFenreRenProtocolSwitcher.parse2(Encoding.UTF8.GetString(payload)));
        }
        Stop(client);
        lock (clients)
        {
            clients.Remove(client);
        }
    }

    private void Answer(Client client, string[] cmd)
    {
        if (cmd[0] != "msclient_cmd" || cmd.Length < 2)
            return;

        switch (cmd[1])
        {
            case "initMultiServiceClient":
                break;
            case "setMultiServiceClientParams":
                {
                    Params param = Converter.Deserialize<Params>(cmd[2]);
                    client.port = param.param.ip;
                    client.name = param.param.cn;
                    break;
                }
            case "searchLocalServerIP":
                {
                    ClientCallback found = new ClientCallback();
                    bool listening = int.Parse(cmd[2]) == client.port;
                    found.erc = listening ? 0 : ERR_NO_SERVER_FOUND;
                    found.lip = listening ? "127.0.0.1" : "";
                    SendEvent(client, "onFinishSearchServer", found, null);
                    break;
                }
            case "startServiceClient":
                {
                    ClientCallback start = new ClientCallback();
                    start.msg = "FenreRen Initialized. " + client.name + ";" + client.ssid;
                    client.started = true;
                    SendEvent(client, "onClientServiceStart", start, null);
                    int total = Started().Count;
                    foreach (Client other in Started())
                    {
                        if (other != client)
                            Send(other, Event(MethodType.multiservice_client_registered_client).aStr(client.ssid).aStr("127.0.0.1").aInt(total));
                    }
                    break;
                }
            case "stopServiceClient":
                {
                    ClientCallback stop = new ClientCallback();
                    stop.erc = client.started ? 0 : ERR_NOT_STARTED;
                    Stop(client);
                    SendEvent(client, "onClientServiceStop", stop, null);
                    break;
                }
            case "clientSendMessageToServer":
            case "clientSendMessageToClient":
                {
                    FXMessage msg = Converter.Deserialize<ClientEvent>(cmd[2]).fxm;
                    msg.cid = client.name + "-" + client.ssid;
                    SendEvent(client, cmd[1] == "clientSendMessageToServer" ? "onCommand" : "onBroadcastCommand", null, msg);
                    break;
                }
            case "uninitMultiService":
                foreach (Client other in Started())
                {
                    if (other != client)
                        Send(other, Event(MethodType.multiservice_client_server_disconnected));
                }
                Environment.Exit(0);
                break;
        }
    }

    /// <summary>
    /// A started client that stops or leaves is unregistered for the others.
    /// </summary>
    private void Stop(Client client)
    {
        if (!client.started)
            return;
        client.started = false;
        List<Client> others = Started();
        foreach (Client other in others)
            Send(other, Event(MethodType.multiservice_client_unregistered_client).aStr(client.ssid).aInt(others.Count));
    }

    private List<Client> Started()
    {
        lock (clients)
        {
            return clients.FindAll(c => c.started);
        }
    }

    private static CFenreRenProtocolSwitcher Event(MethodType method)
    {
        return CFenreRenProtocolSwitcher.start((int)CmdType.multiservice_client).aMethod((byte)method);
    }

    private static void Send(Client client, CFenreRenProtocolSwitcher frame)
    {
        lock (client)
        {
            CNamedPipeClient.WriteFrame(client.pipe, CNamedPipeClient.FRAME_BINARY, frame.end());
        }
    }

    /// <summary>
    /// A JSON event: its name, then the ClientEvent that holds its values.
    /// </summary>
    private static void SendEvent(Client client, string name, ClientCallback cb, FXMessage fxm)
    {
        ClientEvent clientEvent = new ClientEvent();
        clientEvent.cb = cb;
        clientEvent.fxm = fxm;
        lock (client)
        {
            CNamedPipeClient.WriteFrame(client.pipe, CNamedPipeClient.FRAME_TEXT, Encoding.UTF8.GetBytes(name + ":" + Converter.Serialize(clientEvent)));
        }
    }

    private class Params
    {
        public ParamClient param;
    }
}
