/*
 * XML serialization model for an activation document whose root element is "Activation", holding
 * an easyjob block, the customer's address data and the licence. The licence carries a list of
 * named options and the activated work items, which arrive as one comma-separated string and are
 * parsed into integers as soon as the serializer sets them. Every property is nullable, so an
 * element missing from the XML leaves its property null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace PrilaTo.SelvaVel.Razor.Models;

[XmlRoot("Activation")]
public class ActivationInfo
{

    [XmlElement("easyjob")]
    public EasyJob? EasyJob { get; set; }

    [XmlElement("Customer")]
    public Customer? Customer { get; set; }

    [XmlElement("License")]
    public License? License { get; set; }
}

public class EasyJob
{
    [XmlElement("Version")]
    public string? Version { get; set; }

    [XmlElement("LastDayUse")]
    public string? LastDayUse { get; set; }

    [XmlElement("ValidVersion")]
    public string? ValidVersion { get; set; }

    [XmlElement("Lng")]
    public string? Language { get; set; }

    [XmlElement("ServerKey")]
    public string? ServerKey { get; set; }

    [XmlElement("DatabaseId")]
    public string? DatabaseId { get; set; }
}

public class Customer
{
    [XmlElement("Code")]
    public string? Code { get; set; }

    [XmlElement("Name1")]
    public string? Name1 { get; set; }

    [XmlElement("Name2")]
    public string? Name2 { get; set; }

    [XmlElement("Street")]
    public string? Street { get; set; }

    [XmlElement("Street2")]
    public string? Street2 { get; set; }

    [XmlElement("Street3")]
    public string? Street3 { get; set; }

    [XmlElement("ZipCode")]
    public string? ZipCode { get; set; }

    [XmlElement("City")]
    public string? City { get; set; }

    [XmlElement("Country")]
    public string? Country { get; set; }

    [XmlElement("State")]
    public string? State { get; set; }

    [XmlElement("eMail")]
    public string? Email { get; set; }

    [XmlElement("Web")]
    public string? Web { get; set; }

    [XmlElement("Phone")]
    public string? Phone { get; set; }

    [XmlElement("Fax")]
    public string? Fax { get; set; }
}

public class License
{
    [XmlElement("Options")]
    public Options? Options { get; set; }

    // XML as comma separated string
    [XmlElement("ActivatedWorkItems")]
    public string? ActivatedWorkItems
    {
        get => activatedWorkItemsString;
        set
        {
            activatedWorkItemsString = value;
            // A null or whitespace string gives an empty list. Otherwise each item is trimmed and
            // parsed, and blank items become 0, so "3, ,12" gives [3, 0, 12]. A non-numeric item
            // makes int.Parse throw out of deserialization, after the raw string has already been
            // stored.
            workItems = string.IsNullOrWhiteSpace(value)
                ? []
                : value.Split(',').Select(item => string.IsNullOrWhiteSpace(item) ? 0 : int.Parse(item.Trim())).ToList();
        }
    }

    private string? activatedWorkItemsString;

    [XmlIgnore]
    public List<int> WorkItems => workItems ?? [];
    private List<int>? workItems;
}

public class Options
{
    /// <summary>
    /// Each repeated Option element directly inside Options becomes one list entry, with no extra
    /// wrapper element per item.
    /// </summary>
    [XmlElement("Option")]
    public List<Option>? OptionList { get; set; }
}

public class Option
{
    /// <summary>
    /// The name comes from an attribute, while the values come from child elements.
    /// </summary>
    [XmlAttribute("Name")]
    public string? Name { get; set; }

    [XmlElement("Val")]
    public string? Value { get; set; }

    [XmlElement("ValDate")]
    public string? ValueDate { get; set; }

    [XmlElement("LDS")]
    public string? LDS { get; set; }
}
