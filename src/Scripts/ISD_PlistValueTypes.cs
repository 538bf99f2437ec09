/*
 * Kinds of value a plist entry holds; String is 0, so the default.
 */
using System;
using System.Collections.Generic;

public enum ISD_PlistValueTypes
{
    String,
    Integer,
    Float,
    Boolean,
    Array,
    Dictionary,
}
