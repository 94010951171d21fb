// Stand-in for the push service that Guest.GuestXMLJson.SendNotification posts to. It listens on
// 127.0.0.1, takes each message posted with an "Authorization: key=..." header, writes it as one
// line to the file it is given, and answers as a push service does: one message sent, none failed.
// A message without a key is refused with 401.
// Usage: Push <port> <file>
using System.Net;
using System.Text;

HttpListener listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
listener.Start();
Console.WriteLine("Push stand-in listening on 127.0.0.1:" + args[0]);
int sent = 0;
while (true)
{
    HttpListenerContext context = listener.GetContext();
    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
    string key = context.Request.Headers["Authorization"] ?? "";
    string reply = "";
    if (!key.StartsWith("key=") || key.Length == 4)
    {
        context.Response.StatusCode = 401;
    }
    else
    {
        File.AppendAllText(args[1], body.Replace("\n", " ") + "\n");
        sent++;
        reply = "{\"multicast_id\":" + sent + ",\"success\":1,\"failure\":0,\"canonical_ids\":0,\"results\":[{\"message_id\":\"" + sent + "\"}]}";
        context.Response.ContentType = "application/json";
    }
    byte[] bytes = Encoding.UTF8.GetBytes(reply);
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}
