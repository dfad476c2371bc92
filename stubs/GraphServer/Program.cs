// Replacement of Microsoft Graph (an online service that cannot be had here): just the mail endpoints the
// program calls through the Microsoft.Graph SDK, served on http://127.0.0.1:<port>/v1.0 (the program's
// GraphServiceClient is pointed at it by APPLEMAIL_GRAPH_URL):
//   GET/POST me/mailFolders, GET/POST me/mailFolders/{id}/childFolders (lists in pages of 10 with
//   @odata.nextLink, as Graph does), POST me/mailFolders/{id}/messages.
// What it receives is kept on disk under <folder>: a mail folder is a directory named by its display name,
// a message is the JSON the program posted, with its id added, as <n>.json in its folder's directory
// ("/" in a display name is kept as "%2F").
// A folder's id is its path under <folder> in hex. A second folder of the same name is refused with 409 and
// the message the program looks for. A request without a bearer token gets 401.
// Usage: GraphServer <port> <folder>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

static class Program
{
    static string root;

    static void Main(string[] args)
    {
        root = Path.GetFullPath(args[1]);
        Directory.CreateDirectory(root);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + "/v1.0, keeping mail in " + root);
        while (true)
        {
            var context = listener.GetContext();
            int status = 200;
            string answer;
            try
            {
                answer = Handle(context.Request, ref status);
            }
            catch (Exception e)
            {
                status = 404;
                answer = Error("ErrorItemNotFound", "The specified object was not found in the store. " + e.Message);
            }
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + status);
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static string Handle(HttpListenerRequest request, ref int status)
    {
        if (!(request.Headers["Authorization"] ?? "").StartsWith("Bearer ") || request.Headers["Authorization"].Length < 8)
        {
            status = 401;
            return Error("InvalidAuthenticationToken", "Access token is empty.");
        }
        // me/mailFolders[/{id}[/childFolders|/messages]]
        string[] parts = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).SkipWhile(p => p != "me").ToArray();
        if (parts.Length < 2 || parts[1] != "mailFolders" || parts.Length == 3 || parts.Length > 4 || (parts.Length == 4 && parts[3] != "childFolders" && parts[3] != "messages"))
            throw new Exception(request.Url.AbsolutePath);
        string folder = parts.Length == 2 ? "" : Encoding.UTF8.GetString(Convert.FromHexString(parts[2]));
        if (!Directory.Exists(Path.Combine(root, folder)))
            throw new Exception(request.Url.AbsolutePath);
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();

        if (request.HttpMethod == "GET")
        {
            string[] all = Directory.GetDirectories(Path.Combine(root, folder)).OrderBy(d => d, StringComparer.Ordinal).ToArray();
            int skip = int.Parse(request.QueryString["$skip"] ?? "0");
            var page = new JsonArray(all.Skip(skip).Take(10).Select(d => Folder(Path.GetRelativePath(root, d))).ToArray());
            var list = new JsonObject { ["value"] = page };
            if (skip + 10 < all.Length)
                list["@odata.nextLink"] = request.Url.GetLeftPart(UriPartial.Path) + "?$skip=" + (skip + 10);
            return list.ToJsonString();
        }

        JsonObject item = JsonNode.Parse(body).AsObject();
        status = 201;
        if (parts.Length == 4 && parts[3] == "messages")
        {
            string dir = Path.Combine(root, folder);
            string file = Path.Combine(dir, (Directory.GetFiles(dir, "*.json").Length + 1) + ".json");
            item["id"] = Convert.ToHexString(Encoding.UTF8.GetBytes(Path.GetRelativePath(root, file)));
            item["parentFolderId"] = parts[2];
            File.WriteAllText(file, item.ToJsonString());
            return item.ToJsonString();
        }
        string path = Path.Combine(folder, ((string)item["displayName"]).Replace("/", "%2F"));
        if (Directory.Exists(Path.Combine(root, path)))
        {
            status = 409;
            return Error("ErrorFolderExists", "An item with the same key has already been added.");
        }
        Directory.CreateDirectory(Path.Combine(root, path));
        return Folder(path).ToJsonString();
    }

    static JsonObject Folder(string path)
    {
        string parent = Path.GetDirectoryName(path);
        return new JsonObject
        {
            ["id"] = Convert.ToHexString(Encoding.UTF8.GetBytes(path)),
            ["displayName"] = Path.GetFileName(path).Replace("%2F", "/"),
            ["parentFolderId"] = parent.Length == 0 ? null : Convert.ToHexString(Encoding.UTF8.GetBytes(parent)),
            ["childFolderCount"] = Directory.GetDirectories(Path.Combine(root, path)).Length,
            ["totalItemCount"] = Directory.GetFiles(Path.Combine(root, path), "*.json").Length,
        };
    }

    static string Error(string code, string message)
    {
        return new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } }.ToJsonString();
    }
}
