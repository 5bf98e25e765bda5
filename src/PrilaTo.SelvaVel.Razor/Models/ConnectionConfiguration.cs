/*
 * Maps the nested XML path configuration / Data.ConnectionSettings / XmlSerializerSection /
 * ConnectionSettings onto server, database, timeout, user and encrypted password. Each level
 * starts as a new instance, so the chain down to ConnectionSettings is not null when elements are
 * absent.
 */
using System.Xml.Serialization;

namespace PrilaTo.SelvaVel.Razor.Models;

[XmlRoot("configuration")]
public class ConnectionConfiguration
{
    [XmlElement("Data.ConnectionSettings")]
    public DataConnectionSettings DataConnectionSettings { get; set; } = new();
}

public class DataConnectionSettings
{
    [XmlElement("XmlSerializerSection")]
    public XmlSerializerSection XmlSerializerSection { get; set; } = new();
}

public class XmlSerializerSection
{
    [XmlElement("ConnectionSettings")]
    public ConnectionSettings ConnectionSettings { get; set; } = new();
}

public class ConnectionSettings
{
    [XmlElement("Server")]
    public string Server { get; set; } = string.Empty;
    [XmlElement("Database")]
    public string Database { get; set; } = string.Empty;
    /// <summary>
    /// The text must be an integer for deserialization to succeed; an absent element leaves 0.
    /// </summary>
    [XmlElement("TimeOut")]
    public int TimeOut { get; set; }
    [XmlElement("User")]
    public string User { get; set; } = string.Empty;
    [XmlElement("EncryptedPassword")]
    public string EncryptedPassword { get; set; } = string.Empty;
}
