/*
 * Maps hashed input strings to actions through a table read from palm-tree sway data. CodeChecker
 * builds the table lazily: for each PalmTree, branch 0's first coconut gives a key, and each later
 * branch gives one action from its first four coconuts. Callers hash raw input with SHA-512 and
 * Base64, then test it as absent, present with no actions, or present with actions. CodeEngine
 * runs an action: it returns text, opens a URL, or sets, forces true or toggles a public static
 * member found by reflection.
 */
namespace assets
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;

    using UnityEngine;

    using Debug = UnityEngine.Debug;

    public static class CodeEngine
    {
        /// <summary>
        /// Reads a field when one was found, otherwise the property; obj stays null for static
        /// members.
        /// </summary>
        static object GetValue(FieldInfo fieldInfo, PropertyInfo propInfo, object obj = null)
        {
            if (fieldInfo != null)
            {
                return fieldInfo.GetValue(obj);
            }
            else
            {
                return propInfo.GetValue(obj, null);
            }
        }

        static void SetValue(FieldInfo fieldInfo, PropertyInfo propInfo, object value, object obj = null)
        {
            if (fieldInfo != null)
            {
                fieldInfo.SetValue(obj, value);
            }
            else
            {
                propInfo.SetValue(obj, value, null);
            }
        }

        static Type GetType(FieldInfo fieldInfo, PropertyInfo propInfo)
        {
            return fieldInfo != null ? fieldInfo.FieldType : propInfo.PropertyType;
        }

        public enum ActionType
        {
            None,
            SetField,
            SetFieldTrue,
            ToggleField,
            OpenUrl,
            OpenYoutube,
            ReturnText,
        }

        public class CodeAction
        {
            public ActionType _Type { get; set; }
            public string _TargetClass { get; set; }
            public string _TargetProperty { get; set; }
            public string _Value { get; set; }
        }

        /// <summary>
        /// ReturnText and the URL types use only _Value. Every other type resolves a class and
        /// member by name; all paths return null except ReturnText.
        /// </summary>
        public static object ExecuteCodeAction(CodeAction action)
        {
            string value = action._Value;
            var type = action._Type;

            if (type == ActionType.ReturnText)
            {
                return value;
            }
            else if (type.EqualsAny(ActionType.OpenUrl, ActionType.OpenYoutube))
            {
                Application.OpenURL(value);
                return null;
            }

            // With a plain name, Type.GetType finds only types in the calling assembly or
            // mscorlib, else it returns null.
            Type classType = Type.GetType(action._TargetClass);
            var bind = BindingFlags.Static | BindingFlags.Public;

            FieldInfo fieldInfo = classType.GetField(action._TargetProperty, bind);
            PropertyInfo propInfo = null;
            if (fieldInfo == null)
            {
                propInfo = classType.GetProperty(action._TargetProperty, bind);
            }

            Type propType = GetType(fieldInfo, propInfo);

            object setValue = null;
            if (type.EqualsAny(ActionType.SetField))
            {
                // Parses _Value into the member's type, so "2.5" for a float member sets 2.5f.
                setValue = ParseValue(value, propType);
            }
            if (type == ActionType.SetFieldTrue)
            {
                setValue = true;
            }
            if (type.EqualsAny(ActionType.ToggleField))
            {
                object valueInQuestion = GetValue(fieldInfo, propInfo);
                // The member must hold a bool for this cast.
                setValue = !(bool)valueInQuestion;
            }

            // Null here means type None or a value ParseValue could not handle; both log instead
            // of writing.
            if (setValue != null)
            {
                SetValue(fieldInfo, propInfo, setValue);
            }
            else
            {
                Debug.LogError("i dont know what to do with " + type);
            }
            return null;
        }

        /// <summary>
        /// Handles string, bool, float, int and enums. Other types log and return null, and
        /// malformed text throws from Parse.
        /// </summary>
        static object ParseValue(string input, Type type)
        {
            if (type == typeof(string))
            {
                return input;
            }
            if (type == typeof(bool))
            {
                return bool.Parse(input);
            }
            if (type == typeof(float))
            {
                return float.Parse(input);
            }
            if (type == typeof(int))
            {
                return int.Parse(input);
            }
            if (typeof(Enum).IsAssignableFrom(type))
            {
                // Accepts a member name or its number, case-sensitively.
                return Enum.Parse(type, input);
            }

            Debug.LogError("dont know what to do with type: " + type);
            return null;
        }
    }

    public static class CodeChecker
    {
        /// <summary>
        /// Built once on first use and never refreshed, so only trees present at that moment count.
        /// </summary>
        static Dictionary<string, List<CodeEngine.CodeAction>> _lookup;
        static Dictionary<string, List<CodeEngine.CodeAction>> Lookup
        {
            get
            {
                if (_lookup == null)
                {
                    _lookup = new Dictionary<string, List<CodeEngine.CodeAction>>();
                    foreach (var tree in UnityEngine.Object.FindObjectsOfType<PalmTree>())
                    {
                        // StartSway recomputes flags and fires each tree's TreeSwayed event as a
                        // side effect.
                        List<List<Coconut.SwayControl>> allSways = tree.StartSway();
                        string colOrRow = null;

                        List<CodeEngine.CodeAction> actions = new List<CodeEngine.CodeAction>();
                        for (int i = 0; i < allSways.Count; i++)
                        {
                            var list = allSways[i];

                            // The same actions list is registered now and filled by later
                            // branches, so the dictionary sees all of them. Add throws if two
                            // trees yield the same key.
                            if (i == 0)
                            {
                                _lookup.Add(BranchDebug(list[0]), actions);
                            }
                            else
                            {
                                // The type text must be decimal digits matching an ActionType
                                // value: "4" gives OpenUrl. Each later branch needs at least four
                                // coconuts.
                                var action = new CodeEngine.CodeAction
                                {
                                    _Type = (CodeEngine.ActionType)int.Parse(BranchDebug(list[0])),
                                    _TargetClass = BranchDebug(list[1]),
                                    _TargetProperty = BranchDebug(list[2]),
                                    _Value = BranchDebug(list[3]),
                                };
                                actions.Add(action);
                            }
                        }
                    }
                }
                return _lookup;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Setup()
        {
            // Forces the table to build at startup, before the first scene loads.
            var items = Lookup;

        }

        /// <summary>
        /// Gives one character per vertex, so a mesh with n vertices yields an n-character string.
        /// </summary>
        static string BranchDebug(Coconut.SwayControl sway)
        {
            char[] chars = new char[sway.swayTypes.Length];
            for (int c = 0; c < chars.Length; c++)
            {
                chars[c] = (char)sway.swayTypes[c];
            }
            return new string(chars);
        }

        const string key1 = "YOUR_HASH_PREFIX_HERE";
        const string key2 = "YOUR_HASH_SUFFIX_HERE";

        public static string GetHash(string input)
        {
            System.Text.ASCIIEncoding encoder = new System.Text.ASCIIEncoding();

            // Input is wrapped between key1 and key2, so a stored key matches only if it was made
            // with the same pair.
            string s = key1 + input + key2;
            // ASCIIEncoding turns characters above 127 into '?', so inputs differing only in those
            // characters hash alike.
            byte[] bytes = encoder.GetBytes(s);
            using (System.Security.Cryptography.SHA512Managed sha512Hasher = new System.Security.Cryptography.SHA512Managed())
            {
                Byte[] HashValue = sha512Hasher.ComputeHash(bytes);
                // The 64-byte digest becomes an 88-character Base64 string.
                string base64String = Convert.ToBase64String(HashValue);
                return base64String;
            }
        }

        public static bool IsRawInputBad(string input)
        {
            return IsHashBad(GetHash(input));
        }

        public static bool IsRawInputPartial(string input)
        {
            return IsHashPartial(GetHash(input));
        }

        public static bool IsRawInputComplete(string input)
        {
            return IsHashComplete(GetHash(input));
        }

        public static bool IsHashBad(string hash)
        {
            return !Lookup.ContainsKey(hash);
        }

        public static bool IsHashPartial(string hash)
        {
            // Partial means a known key whose tree had only branch 0, so the list is empty.
            var action = TryGetCodeActions(hash);
            return (action != null && action.Count == 0);
        }

        public static bool IsHashComplete(string hash)
        {
            var action = TryGetCodeActions(hash);
            return (action != null && action.Count > 0);
        }

        public static List<CodeEngine.CodeAction> TryGetCodeActionsRaw(string raw)
        {
            return TryGetCodeActions(GetHash(raw));
        }

        public static List<CodeEngine.CodeAction> TryGetCodeActions(string hash)
        {
            // Null for an unknown key, an empty list for a partial one.
            if (Lookup.ContainsKey(hash))
            {
                return Lookup[hash];
            }
            else
            {
                return null;
            }
        }
    }

    public static class GoodExtensions
    {
        /// <summary>
        /// Calls t.Equals, so t must not be null; with no arguments the result is false.
        /// </summary>
        public static bool EqualsAny<T>(this T t, params T[] check)
        {
            for (int i = 0; i < check.Length; i++)
            {
                if (t.Equals(check[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public static string EmptyIfNull(this string str)
        {
            return (str == null) ? String.Empty : str;
        }

        public static string[] Halve(this string str)
        {
            // Odd lengths give the extra character to the second half: "abcde" gives "ab" and
            // "cde".
            int half = str.Length / 2;
            return new[] { str.Substring(0, half), str.Substring(half, str.Length - half) };
        }
    }
}
