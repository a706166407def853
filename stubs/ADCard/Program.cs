// Stand-in for the capture card, a device: it serves the card's HTTP endpoint on this machine as
// adc's HttpHelper.Post calls it (a form with type and data, the data JSON). It keeps what
// setCardParam sends and returns it for getCardParam; on startRun it waits until launchTime plus
// capSize seconds, then writes one <name>_ch<N>_iq.dat beside the path parameter for each channel
// set in the chEnable bit mask. No signal is captured: the files hold zeros.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace ADCardStandIn
{
    class Program
    {
        static JsonObject cardParam = new JsonObject();

        static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8080/php/ADCard28712/");
            listener.Start();
            Console.WriteLine("Card stand-in listening on http://127.0.0.1:8080/php/ADCard28712");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var form = HttpUtility.ParseQueryString(body);
                string type = form["type"];
                Console.WriteLine($"{DateTime.Now:HH:mm:ss} {type}: {form["data"]}");
                string reply;
                try
                {
                    reply = Answer(type, JsonNode.Parse(form["data"] ?? "{}").AsObject());
                }
                catch (Exception ex)
                {
                    reply = new JsonObject { ["code"] = 1, ["msg"] = ex.Message }.ToJsonString();
                }
                byte[] sent = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(sent, 0, sent.Length);
                context.Response.Close();
            }
        }

        static string Answer(string type, JsonObject data)
        {
            switch (type)
            {
                case "getCardParam":
                    return new JsonObject { ["code"] = 0, ["data"] = cardParam.DeepClone() }.ToJsonString();
                case "setCardParam":
                    cardParam = data;
                    return new JsonObject { ["code"] = 0, ["msg"] = "set" }.ToJsonString();
                case "startRun":
                    long launchTime = (long)data["launchTime"];
                    int capSize = (int)(cardParam["capSize"] ?? 0);
                    int chEnable = (int)(cardParam["chEnable"] ?? 0);
                    string path = (string)cardParam["path"];
                    Task.Run(() => Capture(launchTime, capSize, chEnable, path));
                    return new JsonObject { ["code"] = 0, ["msg"] = "started" }.ToJsonString();
                default:
                    return new JsonObject { ["code"] = 1, ["msg"] = "unknown type " + type }.ToJsonString();
            }
        }

        static void Capture(long launchTime, int capSize, int chEnable, string path)
        {
            DateTimeOffset end = DateTimeOffset.FromUnixTimeSeconds(launchTime).AddSeconds(capSize);
            TimeSpan wait = end - DateTimeOffset.Now;
            if (wait > TimeSpan.Zero)
                Thread.Sleep(wait);
            string dir = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            for (int channel = 1; chEnable >> (channel - 1) != 0; channel++)
            {
                if ((chEnable & (1 << (channel - 1))) == 0)
                    continue;
                string file = Path.Combine(dir, $"{name}_ch{channel}_iq.dat");
                File.WriteAllBytes(file, new byte[4096]);
                Console.WriteLine($"{DateTime.Now:HH:mm:ss} wrote {file}");
            }
        }
    }
}
