// Stand-in for the game's push-notification API server (the "api/v1/" that StartMenuGui posts to), on
// 127.0.0.1 only: register_device, unregister_device, get_silenced, set_silenced and read_message, with the
// devices kept in memory. A request without accessKey, or with an unknown deviceID, is refused.
// Start: dotnet run --project stubs/PushServer -- PORT   (default 8099)
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class PushServer
{
    class Device
    {
        public string token;
        public bool silenced;
    }

    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();
    int lastId;

    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8099;
        Start(port);
        Console.WriteLine("push server: http://127.0.0.1:" + port + "/api/v1/");
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    public static PushServer Start(int port)
    {
        var server = new PushServer();
        server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/api/v1/");
        server.listener.Start();
        new Thread(server.Serve) { IsBackground = true }.Start();
        return server;
    }

    public void Stop() { listener.Close(); }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            int status = 200;
            string answer;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                answer = Handle(context.Request.Url.AbsolutePath.Replace("/api/v1/", ""), JsonNode.Parse(body) as JsonObject);
            }
            catch (Exception e)
            {
                status = e is KeyNotFoundException ? 404 : e is UnauthorizedAccessException ? 403 : 400;
                answer = new JsonObject { ["result"] = "error", ["message"] = e.Message }.ToJsonString();
            }
            Console.WriteLine(context.Request.Url.AbsolutePath + " -> " + status + " " + answer);
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    string Handle(string method, JsonObject request)
    {
        if (request == null) throw new FormatException("a JSON object is wanted");
        if (string.IsNullOrEmpty((string)request["accessKey"])) throw new UnauthorizedAccessException("no accessKey");
        var answer = new JsonObject { ["result"] = "ok" };
        lock (devices)
        {
            int id = request["deviceID"] is JsonNode idNode ? (int)idNode : 0;
            if (method == "register_device")
            {
                string token = (string)request["token"] ?? throw new FormatException("no token");
                if (!devices.ContainsKey(id)) devices[id = ++lastId] = new Device();
                devices[id].token = token;
                answer["deviceID"] = id;
                return answer.ToJsonString();
            }
            if (!devices.TryGetValue(id, out var device)) throw new KeyNotFoundException("unknown deviceID " + id);
            switch (method)
            {
                case "unregister_device":
                    devices.Remove(id);
                    break;
                case "set_silenced":
                    device.silenced = (bool)request["silenced"];
                    answer["silenced"] = device.silenced;
                    break;
                case "get_silenced":
                    answer["silenced"] = device.silenced;
                    break;
                case "read_message":
                    answer["messageID"] = request["messageID"]?.DeepClone() ?? throw new FormatException("no messageID");
                    break;
                default:
                    throw new KeyNotFoundException("no method " + method);
            }
        }
        return answer.ToJsonString();
    }
}
