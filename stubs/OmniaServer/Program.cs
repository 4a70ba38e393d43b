// Stand-in for the central server: prints each request it gets (e.g. posted alarms) and answers 200.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace OmniaServer
{
    public static class Program
    {
        private const int DefaultPort = 18080;

        // Usage: OmniaServer [port]; runs until Ctrl+C.
        public static int Main(string[] args)
        {
            var port = DefaultPort;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
            {
                Console.Error.WriteLine("Usage: OmniaServer [port]   (default " + DefaultPort + ")");
                return 1;
            }

            var prefix = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);

            try
            {
                listener.Start();
            }
            catch (HttpListenerException e)
            {
                Console.Error.WriteLine($"Cannot listen on {prefix}: {e.Message}");
                return 1;
            }

            // Ctrl+C stops the listener, which ends the loop below.
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                listener.Stop();
            };

            Console.WriteLine($"Central server stand-in listening on {prefix}");

            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    break;
                }

                Handle(context);
            }

            listener.Close();
            return 0;
        }

        // Prints method, path+query and body on one line, then answers 200 with an empty body.
        private static void Handle(HttpListenerContext context)
        {
            try
            {
                var request = context.Request;
                string body;
                using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                Console.WriteLine($"{request.HttpMethod} {request.RawUrl} {body}");

                context.Response.StatusCode = 200;
                context.Response.ContentLength64 = 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Error reading request: " + e.Message);
            }
            finally
            {
                try
                {
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The client may have gone away already.
                }
            }
        }
    }
}
