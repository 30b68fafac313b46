// Stand-in for the XLocalization plugin: the text for a key from the game's key=value language
// file (Language.txt beside the program), loaded once; an unknown key comes back as itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class XLocalization
{
    private static Dictionary<string, string> _texts;

    public static string Get(string key)
    {
        if (_texts == null)
        {
            _texts = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Language.txt"))
                .Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
        }
        string text;
        return _texts.TryGetValue(key, out text) ? text : key;
    }
}
