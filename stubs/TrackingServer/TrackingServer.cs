// A small working replacement of the tracking server for local runs and tests.
// It serves the SDK's routes on 127.0.0.1 and keeps everything it receives as files in a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace TrackingServerStub
{
    public class TrackingServer
    {
        public static WebApplication Start(string url, string folder)
        {
            string root = Path.GetFullPath(folder);
            Directory.CreateDirectory(root);
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = new string[0] });
            builder.Logging.ClearProviders();
            builder.Logging.AddConsole();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            WebApplication app = builder.Build();
            Map(app, "/v2/a/{k}/s/{deviceId}/{sessionId}", root, OpenSession);
            Map(app, "/v2/a/{k}/s/{deviceId}/{sessionId}/c", root, CloseSession);
            Map(app, "/v2/a/{k}/g", root, ScreenshotList);
            Map(app, "/v2/a/{k}/v", root, ScreenshotUpload);
            Map(app, "/v2/a/{k}/o", root, ObjectImageUpload);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static void Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "http://127.0.0.1:8123";
            string folder = args.Length > 1 ? args[1] : "server-data";
            WebApplication app = Start(url, folder);
            Console.WriteLine("Tracking server listening on " + string.Join(", ", app.Urls) + ", keeping data in " + folder);
            app.WaitForShutdownAsync().GetAwaiter().GetResult();
        }

        private delegate Task Handler(HttpContext ctx, string appDir, JsonObject answer);

        private static void Map(WebApplication app, string pattern, string root, Handler handler)
        {
            app.MapPost(pattern, new RequestDelegate(async ctx =>
            {
                JsonObject answer = new JsonObject();
                answer["status"] = "OK";
                answer["serverTime"] = Now();
                try
                {
                    string k = SafeName(Route(ctx, "k"));
                    await handler(ctx, Path.Combine(root, k), answer);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[server] bad request " + ctx.Request.Path + ": " + e.Message);
                    ctx.Response.StatusCode = 400;
                    answer = new JsonObject();
                    answer["status"] = "FAIL";
                    answer["serverTime"] = Now();
                }
                ctx.Response.ContentType = "application/json";
                await ctx.Response.WriteAsync(answer.ToJsonString());
            }));
        }

        private static async Task OpenSession(HttpContext ctx, string appDir, JsonObject answer)
        {
            MemoryStream body = new MemoryStream();
            await ctx.Request.Body.CopyToAsync(body);
            byte[] bytes = body.ToArray();
            JsonNode json = JsonNode.Parse(Encoding.UTF8.GetString(bytes));
            string sessionId = SafeName(Route(ctx, "sessionId"));
            string dir = Directory.CreateDirectory(Path.Combine(appDir, "sessions")).FullName;
            WriteUnique(dir, sessionId + "-open-" + Now(), bytes);
            JsonNode count = json == null || json["s"] == null ? null : json["s"]["c"];
            Console.WriteLine("[server] session open app=" + Path.GetFileName(appDir) + " device=" + Route(ctx, "deviceId")
                + " session=" + sessionId + " count=" + (count == null ? "null" : count.ToString()));
        }

        private static async Task CloseSession(HttpContext ctx, string appDir, JsonObject answer)
        {
            IFormCollection form = await ctx.Request.ReadFormAsync();
            IFormFile file = form.Files.GetFile("f");
            if (file == null) throw new InvalidDataException("missing file f");
            JsonNode d = JsonNode.Parse(form["d"].ToString());
            string flowText;
            using (Stream zipped = file.OpenReadStream())
            using (GZipStream gzip = new GZipStream(zipped, CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
                flowText = await reader.ReadToEndAsync();
            JsonNode flow = JsonNode.Parse(flowText);
            JsonObject saved = new JsonObject();
            saved["d"] = d;
            saved["f"] = flow;
            string sessionId = SafeName(Route(ctx, "sessionId"));
            string dir = Directory.CreateDirectory(Path.Combine(appDir, "sessions")).FullName;
            WriteUnique(dir, sessionId + "-close-" + Now(), Encoding.UTF8.GetBytes(saved.ToJsonString()));
            JsonArray entries = flow as JsonArray;
            Console.WriteLine("[server] session close session=" + sessionId + " entries=" + (entries == null ? 0 : entries.Count));
        }

        private static async Task ScreenshotList(HttpContext ctx, string appDir, JsonObject answer)
        {
            using (StreamReader reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
                await reader.ReadToEndAsync();
            JsonArray screens = new JsonArray();
            foreach (string file in Images(Path.Combine(appDir, "screens")))
            {
                JsonObject screen = new JsonObject();
                screen["a"] = null;
                screen["f"] = Path.GetFileNameWithoutExtension(file);
                screens.Add(screen);
            }
            JsonArray groups = new JsonArray();
            Dictionary<string, JsonArray> byScreen = new Dictionary<string, JsonArray>();
            int objectCount = 0;
            foreach (string file in Images(Path.Combine(appDir, "objects")))
            {
                string id = Path.GetFileNameWithoutExtension(file);
                string screenName = ScreenOfObject(Path.Combine(Path.GetDirectoryName(file), id + ".json"));
                string key = screenName == null ? "\0null" : screenName;
                JsonArray objects;
                if (!byScreen.TryGetValue(key, out objects))
                {
                    objects = new JsonArray();
                    byScreen[key] = objects;
                    JsonObject group = new JsonObject();
                    group["f"] = screenName;
                    group["o"] = objects;
                    groups.Add(group);
                }
                JsonObject item = new JsonObject();
                item["i"] = id;
                objects.Add(item);
                objectCount++;
            }
            answer["screenList"] = screens;
            answer["screenObjectList"] = groups;
            Console.WriteLine("[server] screenshot list screens=" + screens.Count + " objects=" + objectCount);
        }

        private static Task ScreenshotUpload(HttpContext ctx, string appDir, JsonObject answer)
        {
            return KeepUpload(ctx, Path.Combine(appDir, "screens"), "screenshot upload ");
        }

        private static Task ObjectImageUpload(HttpContext ctx, string appDir, JsonObject answer)
        {
            return KeepUpload(ctx, Path.Combine(appDir, "objects"), "object image upload ");
        }

        private static async Task KeepUpload(HttpContext ctx, string dir, string what)
        {
            IFormCollection form = await ctx.Request.ReadFormAsync();
            IFormFile file = form.Files.GetFile("f");
            if (file == null) throw new InvalidDataException("missing file f");
            string name = SafeName(file.FileName);
            Directory.CreateDirectory(dir);
            using (FileStream output = File.Create(Path.Combine(dir, name)))
                await file.CopyToAsync(output);
            File.WriteAllText(Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + ".json"), form["d"].ToString());
            Console.WriteLine("[server] " + what + name);
        }

        private static string ScreenOfObject(string sideFile)
        {
            try
            {
                JsonNode d = File.Exists(sideFile) ? JsonNode.Parse(File.ReadAllText(sideFile)) : null;
                JsonNode f = d == null || d["s"] == null ? null : d["s"]["f"];
                return f == null ? null : f.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static IEnumerable<string> Images(string dir)
        {
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        private static void WriteUnique(string dir, string baseName, byte[] bytes)
        {
            for (int i = 0; ; i++)
            {
                string path = Path.Combine(dir, baseName + (i == 0 ? "" : "-" + i) + ".json");
                if (File.Exists(path)) continue;
                try
                {
                    using (FileStream output = new FileStream(path, FileMode.CreateNew, FileAccess.Write))
                        output.Write(bytes, 0, bytes.Length);
                    return;
                }
                catch (IOException) when (File.Exists(path))
                {
                }
            }
        }

        private static string Route(HttpContext ctx, string name)
        {
            object value = ctx.Request.RouteValues[name];
            return value == null ? null : value.ToString();
        }

        private static string SafeName(string name)
        {
            string safe = name == null ? "" : Path.GetFileName(name);
            if (safe.Length == 0 || safe == "." || safe == "..") throw new InvalidDataException("bad name '" + name + "'");
            return safe;
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
