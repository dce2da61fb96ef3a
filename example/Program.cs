/*
 * Sets each ButtonSettings property named in a Name=Value argument, converting the value text to
 * that property's type, then prints every public property as Name=Value; any failure prints the
 * current name and message and returns 1.
 */
using System;
using System.Reflection;
using Button_Tray_Utility;

namespace Example
{
    /// <summary>
    /// Sets each ButtonSettings property named as Name=Value in the arguments, then prints all of them.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string name = string.Empty;
            try
            {
                foreach (string arg in args)
                {
                    int eq = arg.IndexOf('=');
                    // Only the first '=' splits, so "ShortPressKeys=a=b" sets "a=b"; name lives
                    // outside the loop so the catch can report which setting failed.
                    name = eq < 0 ? arg : arg.Substring(0, eq);
                    PropertyInfo property = typeof(ButtonSettings).GetProperty(name);
                    if (eq < 0 || property == null)
                        throw new ArgumentException("unknown setting; give Name=Value");
                    property.SetValue(null, Convert.ChangeType(arg.Substring(eq + 1), property.PropertyType));
                }
                foreach (PropertyInfo property in typeof(ButtonSettings).GetProperties())
                {
                    name = property.Name;
                    Console.WriteLine(name + "=" + property.GetValue(null));
                }
                return 0;
            }
            catch (Exception e)
            {
                // A reflected getter or setter wraps what it throws, so the inner exception gives
                // the real message.
                if (e is TargetInvocationException)
                    e = e.InnerException;
                Console.Error.WriteLine(name + ": " + e.Message);
                return 1;
            }
        }
    }
}
