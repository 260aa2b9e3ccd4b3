// Stand-in for the session/log web service the program reports to (ServiceSoap): a SOAP 1.1 server
// on 127.0.0.1 that keeps sessions, projects, errors and logs in memory and appends each call to a
// log file. It offers no updates. It serves https with the certificate that make-certificate.sh
// binds to its port. Usage: VisualServicesStub.exe [prefix] [logfile]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace VisualServicesStub
{
    /// <summary>
    /// Main serves requests one at a time on the calling thread, reading each body as UTF-8 and
    /// passing it to Handle, which takes the first element of the SOAP Body, drops a trailing
    /// "Async" to pick the operation and, under the lock, bumps that operation's counter. Counters
    /// start at zero, so the first session, error, log, project and project-session IDs are each 1.
    /// A project that comes back with a known positive AtomicID keeps that ID; otherwise it gets
    /// the next one. Unknown operations and exceptions thrown by Handle become SOAP faults, which
    /// Main sends with status 500.
    /// </summary>
    public class SessionService
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Tns = "http://tempuri.org/";

        readonly object sync = new object();
        readonly HashSet<int> openSessions = new HashSet<int>();
        readonly Dictionary<int, XElement> projects = new Dictionary<int, XElement>();
        int lastSession, lastProject, lastError, lastLog, lastProjectSession;

        /// <summary>Answers one SOAP request body; returns the response envelope.</summary>
        public string Handle(string requestXml)
        {
            XElement op = XDocument.Parse(requestXml).Root.Element(Soap + "Body").Elements().First();
            // Task-based client calls name the body element after the method ("...Async"); the
            // answer mirrors the element name it was asked with.
            string name = op.Name.LocalName;
            string operation = name.EndsWith("Async") ? name.Substring(0, name.Length - 5) : name;
            object result;
            lock (sync)
            {
                switch (operation)
                {
                    case "StartApplicationSession":
                        openSessions.Add(++lastSession);
                        result = new XElement[] { new XElement(Tns + "SessionID", lastSession), new XElement(Tns + "HasNewerVersion", "false") };
                        break;
                    case "EndApplicationSession":
                        openSessions.Remove((int?)op.Element(Tns + "sessionID") ?? 0);
                        result = null;
                        break;
                    case "SendApplicationError":
                        result = new XElement[] { new XElement(Tns + "ID", ++lastError), new XElement(Tns + "Severity", "low") };
                        break;
                    case "SendApplicationLog":
                        result = ++lastLog;
                        break;
                    case "NewProject":
                    case "UpdateProject":
                        XElement project = op.Element(Tns + "project");
                        int id = (int?)project?.Element(Tns + "AtomicID") ?? 0;
                        if (id <= 0 || !projects.ContainsKey(id))
                        {
                            id = ++lastProject;
                        }
                        projects[id] = project;
                        result = id;
                        break;
                    case "UpdateProjectSession":
                        result = new XElement[] { new XElement(Tns + "ProjectSessionID", ++lastProjectSession) };
                        break;
                    default:
                        return Fault("Operation " + operation + " is not offered.");
                }
            }
            XElement response = new XElement(Tns + name + "Response");
            if (result != null)
            {
                response.Add(new XElement(Tns + name + "Result", result));
            }
            return new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", response))).ToString();
        }

        static string Fault(string message)
        {
            return new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body",
                new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", message))))).ToString();
        }

        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "https://127.0.0.1:8771/";
            string logFile = args.Length > 1 ? args[1] : null;
            var service = new SessionService();
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("session service listening on " + prefix);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                // A request that fails (its client gone) ends that request only.
                try
                {
                    string body;
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    string answer;
                    try
                    {
                        answer = service.Handle(body);
                    }
                    catch (Exception ex)
                    {
                        answer = Fault(ex.Message);
                    }
                    if (logFile != null)
                    {
                        File.AppendAllText(logFile, DateTime.Now.ToString("s") + " " + ctx.Request.Headers["SOAPAction"] + Environment.NewLine);
                    }
                    ctx.Response.StatusCode = answer.Contains("<soap:Fault") ? 500 : 200;
                    ctx.Response.ContentType = "text/xml; charset=utf-8";
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { ctx.Response.Abort(); }
            }
        }
    }
}
