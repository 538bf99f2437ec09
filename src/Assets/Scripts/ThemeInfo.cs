/*
 * Serializable plain data for a theme: its name, index, money and cash.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public struct ThemeInfo
{
    public string themeName;
    public int themeIndex;
    public int money;
    public float cash;
}
