/*
 * Checks that product attributes are fetched over HTTP from a local product-data service and
 * copied onto a product only when the project is online. StartService starts, once per test
 * process, a listener thread that passes each request body to ProductDataServiceStub and writes
 * its XML answer back. The online test then runs PDMAttributesToSSO against a fresh project. Both
 * tests rebuild Project.Instance, so the collection keeps them from running alongside other tests
 * of that singleton.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using IXRARIX.BaseDesigner.Information;
using Xunit;

namespace IXRARIX.Tests
{
    using Project = IXRARIX.Project.Project;

    // The product-data service (IXRARIX.BaseDesigner's VPDService client) answered by its stand-in on 127.0.0.1.
    [Collection("Project singleton")]
    public class ProductDataServiceTests
    {
        /// <summary>
        /// The lock and the flag make StartService idempotent. The port can be bound only once per
        /// process, so every later call returns at once.
        /// </summary>
        static readonly object started = new object();
        static bool listening;

        // The stand-in's service behind the client's configured address, for the rest of the run.
        static void StartService()
        {
            lock (started)
            {
                if (listening) return;
                var service = new ProductDataServiceStub.ProductDataService(XDocument.Parse(
                    "<products><product catalog='SENSOR-1'><attribute name='Control Device Type' value='Occupancy Sensor, Daylight Sensor'/>" +
                    "<attribute name='Dimming Protocol Compatibility' value='0-10V'/></product></products>"));
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:8773/");
                listener.Start();
                // A background thread, so the endless accept loop does not keep the test process
                // alive after the run. Each request is answered in full before the next
                // GetContext.
                new Thread(() =>
                {
                    while (true)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        byte[] answer = Encoding.UTF8.GetBytes(service.Handle(body));
                        ctx.Response.ContentType = "text/xml; charset=utf-8";
                        ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                        ctx.Response.Close();
                    }
                }) { IsBackground = true }.Start();
                listening = true;
            }
        }

        [Fact]
        public void ProductAttributesComeFromTheProductDataService()
        {
            StartService();
            Project.Instance.CreateProject();
            var settings = Project.Instance.settings;
            // A fresh project starts offline, so this test turns offline mode and the online ping
            // off before asking the service.
            settings.User.PingForOnlineStatus = false;
            settings.OfflineMode = false;
            // The catalog is lower-case while the service's product is keyed in upper case, and
            // the test still expects the lookup to match.
            var sensor = new Product(1, Product.ObjectType.Control, "OS1") { Catalog = "sensor-1" };

            new IXRARIX.BaseDesigner.Products.PDMAttributesToSSO().SetProductAttributes(sensor);

            // The service's comma-separated value arrives as two separate, trimmed device types.
            Assert.Equal(new[] { "Occupancy Sensor", "Daylight Sensor" }, sensor.SOOAttributes.DeviceType);
        }

        [Fact]
        public void OfflineProductsKeepTheirAttributes()
        {
            Project.Instance.CreateProject();
            var sensor = new Product(1, Product.ObjectType.Control, "OS1") { Catalog = "sensor-1" };

            // A new project starts offline, so the service is not asked.
            new IXRARIX.BaseDesigner.Products.PDMAttributesToSSO().SetProductAttributes(sensor);

            Assert.Null(sensor.SOOAttributes);
        }
    }
}
