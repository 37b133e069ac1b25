/*
 * Marks classes that the plug-in's container creates eagerly as single instances.
 */
namespace Plugin.Sdk.Attributes;

public class PrecreationAttribute : Attribute;
