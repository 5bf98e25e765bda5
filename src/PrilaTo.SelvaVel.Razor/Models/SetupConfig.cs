using System.Xml.Serialization;

namespace PrilaTo.SelvaVel.Razor.Models;

/// Model representing the InstallConfig XML structure
[XmlRoot("InstallConfig")]
public class SetupConfig
{
    /// Parameters node containing all parameter entries
    [XmlElement("Parameters")]
    public Parameters Parameters { get; set; } = new();
}

/// Parameters node container
public class Parameters
{
    /// List of parameter entries
    [XmlElement("Parameter")]
    public List<Parameter> ParameterList { get; set; } = new();
}

/// Individual parameter entry
public class Parameter
{
    /// Parameter name/key
    [XmlAttribute("Name")]
    public string Name { get; set; } = string.Empty;

    /// Parameter value
    [XmlText]
    public string Value { get; set; } = string.Empty;
}
