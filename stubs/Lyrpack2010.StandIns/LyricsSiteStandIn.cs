// Stand-in for the three lyrics web sites, which cannot be reached from here. It is an HTTP proxy:
// each requested address http://HOST/PATH is answered with the page kept in FOLDER/HOST/PATH
// (FOLDER/HOST/PATH/index.html when PATH ends with '/'), or 404 when there is none.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Lyrpack2010.StandIns
{
	public static class LyricsSiteStandIn
	{
		public static HttpListener Start(int port, String folder)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://*:" + port + "/");
			listener.Start();

			Thread thread = new Thread(() => Serve(listener, folder));
			thread.IsBackground = true;
			thread.Start();
			return listener;
		}

		private static void Serve(HttpListener listener, String folder)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}

				Uri address = new Uri(context.Request.RawUrl);
				String page = Path.Combine(folder, address.Host + Uri.UnescapeDataString(address.AbsolutePath));
				if (page.EndsWith("/", StringComparison.Ordinal))
				{
					page += "index.html";
				}

				if (File.Exists(page))
				{
					byte[] content = File.ReadAllBytes(page);
					context.Response.ContentType = "text/html";
					context.Response.OutputStream.Write(content, 0, content.Length);
				}
				else
				{
					context.Response.StatusCode = 404;
				}

				context.Response.Close();
			}
		}
	}
}
