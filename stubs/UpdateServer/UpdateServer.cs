// Stand-in for the game's update server: serves the files of a folder at their paths over HTTP on loopback,
// with ASP.NET Core's static files on Kestrel; a missing file answers 404. Usage: UpdateServer <folder> <port>
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class UpdateServer
{
	public static void Main(string[] args)
	{
		Start(args[0], int.Parse(args[1])).WaitForShutdown();
	}

	public static WebApplication Start(string folder, int port)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.GetFullPath(folder)) });
		app.Urls.Add("http://127.0.0.1:" + port);
		app.Start();
		return app;
	}
}
