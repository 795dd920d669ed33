// Stand-in for the game's server: the downloadable resources' files, from the resource folder
// (--resources; the project's Assets/Resources when it is found), by name with any extension.
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class ResourceApi
	{
		public const string DOWNLOAD_PATH = "/resource/download";

		public static void Download(GameHttpServer server, ApiRequest request, HttpListenerResponse response)
		{
			string name = Path.GetFileName(request.Get("name"));
			string file = null;
			bool listed = server.Data.resources.Exists(r => r.name == name);
			if (listed && !string.IsNullOrEmpty(server.ResourceFolder) && Directory.Exists(server.ResourceFolder))
			{
				string[] found = Directory.GetFiles(server.ResourceFolder, name + ".*", SearchOption.AllDirectories);
				file = (found.Length > 0) ? found[0] : null;
			}
			byte[] body;
			if (file == null)
			{
				response.StatusCode = 404;
				response.ContentType = "application/json; charset=utf-8";
				body = System.Text.Encoding.UTF8.GetBytes(Reply.Error(ErrorCode.ERR_UNKNOWN, "No resource " + name).ToString(Newtonsoft.Json.Formatting.None));
			}
			else
			{
				response.StatusCode = 200;
				response.ContentType = "application/octet-stream";
				body = File.ReadAllBytes(file);
			}
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.OutputStream.Close();
		}
	}
}
