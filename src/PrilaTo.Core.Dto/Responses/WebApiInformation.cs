/*
 * Describes how to reach a web API: host, IP address, port, whether SSL is used, and the full URI.
 */
using System;

namespace PrilaTo.Core.Dto.Responses
{
    public class WebApiInformation
    {
        public string Host { get; set; }
        public string IpAddress { get; set; }
        public Int32 Port { get; set; }
        public bool UseSSL { get; set; }
        public Uri WebApiUri { get; set; }
    }
}
