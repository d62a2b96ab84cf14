// Stand-in for the melreno creature web service: not the real service. It listens on loopback and
// answers the two SOAP 1.1 RPC/encoded operations of QuickCast's client, GetVulnList and AddVuln,
// from records kept in memory, loaded at start from creatures.txt (a name and a vuln a line, tab between).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace CreatureDb
{
  static class Service
  {
    private const string Url = "http://127.0.0.1:8423/services/db/creature/";
    private const string Ns = "http://www.melreno.example/services/db/creature";

    private static Dictionary<string, string> creatures = new Dictionary<string, string>();

    static void Main()
    {
      foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "creatures.txt")))
      {
        string[] fields = line.Split('\t');
        creatures[fields[0]] = fields[1];
      }
      HttpListener listener = new HttpListener();
      listener.Prefixes.Add(Url);
      listener.Start();
      Console.WriteLine("Listening on " + Url);
      while (true)
      {
        HttpListenerContext context = listener.GetContext();
        string body;
        try
        {
          body = Answer(context.Request);
        }
        catch (Exception ex)
        {
          context.Response.StatusCode = 500;
          body = "<SOAP-ENV:Fault><faultcode>SOAP-ENV:Client</faultcode><faultstring>" +
                 SecurityElement.Escape(ex.Message) + "</faultstring></SOAP-ENV:Fault>";
        }
        byte[] bytes = Encoding.UTF8.GetBytes(
          "<?xml version=\"1.0\" encoding=\"utf-8\"?><SOAP-ENV:Envelope" +
          " xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"" +
          " xmlns:SOAP-ENC=\"http://schemas.xmlsoap.org/soap/encoding/\"" +
          " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"" +
          " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:ns1=\"" + Ns + "\"" +
          " SOAP-ENV:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">" +
          "<SOAP-ENV:Body>" + body + "</SOAP-ENV:Body></SOAP-ENV:Envelope>");
        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
      }
    }

    private static string Answer(HttpListenerRequest request)
    {
      XmlDocument doc = new XmlDocument();
      doc.Load(request.InputStream);
      XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
      ns.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
      ns.AddNamespace("db", Ns);
      XmlElement call = doc.SelectSingleNode("/soap:Envelope/soap:Body/db:*", ns) as XmlElement;
      string operation = call == null ? "" : call.LocalName;
      if (operation == "GetVulnList")
        return "<ns1:GetVulnListResponse><return SOAP-ENC:arrayType=\"ns1:CreatureInfo[" + creatures.Count +
               "]\" xsi:type=\"SOAP-ENC:Array\">" + string.Concat(creatures.Select(c =>
                 "<item xsi:type=\"ns1:CreatureInfo\"><name xsi:type=\"xsd:string\">" + SecurityElement.Escape(c.Key) +
                 "</name><vuln xsi:type=\"xsd:string\">" + SecurityElement.Escape(c.Value) + "</vuln></item>")) +
               "</return></ns1:GetVulnListResponse>";
      if (operation == "AddVuln")
      {
        creatures[call["creature"].InnerText] = call["vuln"].InnerText;
        return "<ns1:AddVulnResponse />";
      }
      throw new InvalidOperationException("Unknown operation: " + operation);
    }
  }
}
