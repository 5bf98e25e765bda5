/*
 * Marker attribute for classes that carries no data; derived classes inherit it, and each class
 * takes it at most once.
 */
namespace PrilaTo.SelvaVel.Razor.Attributes;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public class Anonymous : Attribute
{
}
