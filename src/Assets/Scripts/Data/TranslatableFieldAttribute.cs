/*
 * Marker attribute with no members, allowed on fields only.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class TranslatableFieldAttribute : Attribute {
}
