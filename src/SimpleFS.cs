/*
 * Reads a whole text file whose path is given relative to Application.dataPath.
 */
using System;
using System.Linq;
using System.IO;
using UnityEngine;

public class SimpleFS
{
    /** Read file from root dir */
    public static String ReadFile(String name)
    {
        return File.ReadAllText(Application.dataPath + @"/" + name);
    }
}
