/*
 * Registers the scenes, queues the first one and steps two frames so it loads and its scripts
 * start, then reads standard input one command a line until quit or the end of the input. Blank
 * lines and lines starting with # are skipped. The commands wait, key, call and get run frames,
 * change held keys or reach scripts by reflection through EngineHost, and each failure prints one
 * line instead of ending the loop.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as Unity's player would: registers the scenes, loads the first one and runs the
/// frames, reading one command a line from standard input until quit or the end of the input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Type names given to call and get are looked up in the assembly that holds GameManager.
    /// </summary>
    static readonly Assembly Game = typeof(GameManager).Assembly;

    public static void Main()
    {
        Scenes.Register();
        // Subscribed before the first load, so the first scene's name is printed too.
        EngineHost.SceneActivated += name => Console.WriteLine("scene " + name);
        SceneManager.LoadScene(Scenes.First);
        // The first frame loads the scene, the second runs its Start, as Unity's first frame does.
        EngineHost.Step();
        EngineHost.Step();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                switch (words[0])
                {
                    case "wait": EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                    case "key":
                        var key = Enum.Parse<KeyCode>(words[1]);
                        // Any third word other than down releases the key; an unknown key name
                        // throws ArgumentException, which is reported as a bad command.
                        if (words[2] == "down") EngineHost.PressKey(key); else EngineHost.ReleaseKey(key);
                        break;
                    case "call": Call(words[1], words.Length > 2 ? words[2] : null); break;
                    case "get": Get(words[1]); break;
                    case "quit": EngineHost.Quit(); return;
                    default: Console.WriteLine("unknown command: " + line); break;
                }
            }
            catch (TargetInvocationException e)
            {
                // Invoke wraps what the called method threw, so the game's own exception type and
                // message are printed.
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
        // The end of the input quits as the quit command does.
        EngineHost.Quit();
    }

    static bool Split(string typeAndMember, out Type type, out string member)
    {
        // Splits at the last dot, so "Ns.Player.Speed" gives type Ns.Player and member Speed; no
        // dot, or a dot at index 0, gives no type.
        int dot = typeAndMember.LastIndexOf('.');
        type = dot > 0 ? Game.GetType(typeAndMember.Substring(0, dot)) : null;
        member = dot > 0 ? typeAndMember.Substring(dot + 1) : "";
        if (type == null) Console.WriteLine("no such type: " + typeAndMember);
        return type != null;
    }

    /// <summary>Calls a public method of that component, active or not, as a button's click does.</summary>
    static void Call(string target, string arg)
    {
        if (!Split(target, out Type type, out string name)) return;
        int count = arg == null ? 0 : 1;
        // Matches the name and one parameter when an argument was given, none otherwise; among
        // overloads the first match wins.
        MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
        Component component = EngineHost.FindAll(type).FirstOrDefault();
        if (method == null || component == null)
        {
            Console.WriteLine("nothing to call: " + target);
            return;
        }
        // The text is converted to the parameter type with invariant culture, so "1.5" reaches a
        // float parameter as 1.5.
        object[] args = count == 0 ? null : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        method.Invoke(component, args);
    }

    static void Get(string target)
    {
        if (!Split(target, out Type type, out string name)) return;
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
        FieldInfo field = type.GetField(name, flags);
        PropertyInfo property = type.GetProperty(name, flags);
        // A field wins over a property of the same name; a static member needs no live component,
        // so owner stays null.
        bool isStatic = field != null ? field.IsStatic : property != null && property.GetGetMethod().IsStatic;
        object owner = isStatic ? null : EngineHost.FindAll(type).FirstOrDefault();
        if ((field == null && property == null) || (!isStatic && owner == null))
        {
            Console.WriteLine("nothing to get: " + target);
            return;
        }
        object value = field != null ? field.GetValue(owner) : property.GetValue(owner);
        Console.WriteLine(target + " = " + value);
    }
}
