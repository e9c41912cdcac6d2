// Stand-in for the original web site (the server side, which this project does not hold):
// serves ClientBin and the services under /Services/ on the address that --urls gives.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;

namespace Calneren.Server
{
    /// <summary>The web site: ClientBin, the header JSON, the SOAP π service and the OData catalogue.</summary>
    public static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://services.example/silverlightbiggestbox/Services/BiggestBoxService";

        /// <summary>Starts the site; --ClientBin names the folder served at /ClientBin, else ContentRoot/../../ClientBin.</summary>
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), true).AddCommandLine(args);
            var app = builder.Build();
            var clientBin = Path.GetFullPath(app.Configuration["ClientBin"] ?? Path.Combine(app.Environment.ContentRootPath, "../../ClientBin"));
            var types = new FileExtensionContentTypeProvider();
            types.Mappings[".xap"] = "application/x-silverlight-app";
            app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Directory.CreateDirectory(clientBin).FullName), RequestPath = "/ClientBin", ContentTypeProvider = types });
            app.MapGet("/Services/Header.json", (HttpContext c) => Send(c, 200, "application/json", JsonSerializer.Serialize(new
            {
                ServerName = Environment.MachineName,
                ServerNameUnc = @"\\" + Environment.MachineName,
                Title = app.Configuration["Title"],
                WindowsIdentityDisplayLine = Environment.UserDomainName + @"\" + Environment.UserName,
            })));
            app.MapPost("/Services/BiggestBoxService.svc", CalculatePi);
            app.MapGet("/Services/Catalog.svc/{**path}", (HttpContext c, string path) =>
            {
                var root = c.Request.Scheme + "://" + c.Request.Host + c.Request.PathBase + "/Services/Catalog.svc/";
                var feed = Catalog.Feed(root, path, c.Request.Query["$skiptoken"].FirstOrDefault());
                c.Response.Headers["DataServiceVersion"] = "2.0;";
                return feed == null ? Send(c, 404, "text/plain", "Not found") : Send(c, 200, "application/atom+xml;charset=utf-8", feed.ToString(SaveOptions.DisableFormatting));
            });
            app.Run();
        }

        /// <summary>Answers a SOAP 1.1 CalculatePi request with π to the asked digits, else (not XML either) with a Client fault.</summary>
        private static async Task CalculatePi(HttpContext c)
        {
            var n = -1;
            try
            {
                // The operation is found only from the body's CalculatePi element, and the
                // SOAPAction header is never read, whereas a WCF service on BasicHttpBinding picks
                // the operation by the action that header names.
                var digits = (await XDocument.LoadAsync(c.Request.Body, LoadOptions.None, c.RequestAborted)).Root
                    .Element(Soap + "Body")?.Element(Service + "CalculatePi")?.Elements().FirstOrDefault(e => e.Name.LocalName == "digits");
                n = int.TryParse(digits?.Value, NumberStyles.None, CultureInfo.InvariantCulture, out var d) ? d : -1;
            }
            catch (XmlException)
            {
            }
            var content = n < 0
                ? new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", "The request holds no CalculatePi with a count of digits."))
                : new XElement(Service + "CalculatePiResponse", new XElement(Service + "CalculatePiResult", PiCalculator.CalculatePi(n)));
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", content));
            await Send(c, n < 0 ? 500 : 200, "text/xml; charset=utf-8", envelope.ToString(SaveOptions.DisableFormatting));
        }

        /// <summary>Writes a UTF-8 body with its status, content type and length.</summary>
        private static Task Send(HttpContext c, int status, string type, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            c.Response.StatusCode = status;
            c.Response.ContentType = type;
            c.Response.ContentLength = bytes.Length;
            return c.Response.Body.WriteAsync(bytes, 0, bytes.Length);
        }
    }
}
