// Stand-in for the game's servers: the address list, the table files (CDN) and the REST API that HttpManager calls, on a loopback address.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace GameServer
{
	public static class StandInServer
	{
		// Starts the server on url (e.g. "http://127.0.0.1:0" for a free port; app.Urls then holds the
		// bound address). dataFolder, if given, keeps the users between starts. StopAsync ends it.
		public static WebApplication Start(string url, string dataFolder = null)
		{
			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls(url);
			WebApplication app = builder.Build();

			TableFiles tables = new TableFiles(Path.Combine(AppContext.BaseDirectory, "tables"));
			Api api = new Api(tables, Users.Load(dataFolder));

			app.MapGet("/url", (HttpContext context) => Results.Text(JsonConvert.SerializeObject(AddressList(context, tables)), "application/json"));
			app.MapGet("/assets/tables", (string lang) => Results.Text(JsonConvert.SerializeObject(tables.FileNames(lang ?? "en")), "application/json"));
			app.MapGet("/assets/tables/{file}", (string file) =>
			{
				byte[] bytes = tables.ReadFile(file);
				return bytes == null ? Results.NotFound() : Results.Bytes(bytes, "application/octet-stream");
			});
			app.MapGet("/api/{**path}", (string path, HttpContext context) => Results.Text(api.Handle(path ?? string.Empty, context.Request.Scheme + "://" + context.Request.Host), "application/json"));
			// The banners' thumbnails: blank images of the size the lobby's banner slots crop.
			app.MapGet("/banners/{pkid:int}.png", (int pkid) =>
			{
				byte[] image = Api.BannerImage(pkid);
				return image == null ? Results.NotFound() : Results.Bytes(image, "image/png");
			});
			app.MapGet("/notice", () => Results.Content("<html><body>" + string.Join("<br>", Api.BannerTitles()) + "</body></html>", "text/html"));

			app.StartAsync().GetAwaiter().GetResult();
			app.Lifetime.ApplicationStopping.Register(Relay.Start(new Uri(url).Host).Stop);
			return app;
		}

		// The NetworkUrl JSON (src/NetUrl.cs) pointing back at this server as the request reached it.
		private static object AddressList(HttpContext context, TableFiles tables)
		{
			string self = context.Request.Scheme + "://" + context.Request.Host;
			return new
			{
				web_server_url = self + "/api/",
				asset_bundle_url = self + "/assets",
				realtime_server_url = context.Request.Host.Host,
				google_store_url = self + "/store/google",
				one_store_url = self + "/store/onestore",
				app_store_url = self + "/store/apple",
				data = tables.Types.Select(t => new { name = TableFiles.FileName(t, "en"), version = tables.Version(t) }).ToArray()
			};
		}

		public static void Main(string[] args)
		{
			int write = Array.IndexOf(args, "--write-table");
			if (write >= 0)
			{
				TableFiles tables = new TableFiles(Path.Combine(AppContext.BaseDirectory, "tables"));
				File.WriteAllBytes(args[write + 2], tables.Write(args[write + 1]));
				return;
			}
			int urls = Array.IndexOf(args, "--urls");
			int data = Array.IndexOf(args, "--data");
			WebApplication app = Start(urls >= 0 ? args[urls + 1] : "http://127.0.0.1:5080", data >= 0 ? args[data + 1] : null);
			Console.WriteLine("Stand-in game server on " + string.Join(", ", app.Urls) + "; address list at /url?version=<v>");
			app.WaitForShutdownAsync().GetAwaiter().GetResult();
		}
	}
}
