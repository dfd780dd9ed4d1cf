// Stand-in for Unity's UnityEngine.Resources: one generic loader for the assets in Resources/<path>.json under the program's folder.
//
// Each file is read once; later loads return the same object. A file holds one JSON object, either
//   {"type":"QuestDatabase","fields":{...}}   an asset of that type (a ScriptableObject or another Object), named after the file
//   {"prefab":OBJECT}                          a prefab: a template in no scene that never gets Awake/OnEnable/Start; Instantiate it
//   {"prefab":OBJECT,"subassets":[{"type":"TimelineAsset","name":"Intro","fields":{...}},...]}
//                                              with assets kept inside the prefab's file (such as a timeline and its tracks, which
//                                              a director and its bindings name by identity); {"ref":"#Intro"} names one
// OBJECT    = {"name":"X","active":true,"components":[COMPONENT,...],"children":[OBJECT,...]}
//             (every key optional; the root's name defaults to the file's name, active to true)
// COMPONENT = {"type":"Image","fields":{...}}   a "Transform" or "RectTransform" entry sets the object's own transform
// "fields" sets members by name: a field (public or [SerializeField], in any base class; "x" also finds "m_X") or a settable property.
// Values:
//   numbers, strings, true/false, null; an enum by its name ("Global", flags "A, B")
//   a struct (Vector2/3/4, Quaternion, Color...): an array, given to the constructor taking that many numbers
//     ([1,0,0] is a Color with alpha 1), [x,y,z] for a Quaternion being Euler angles; or an object of fields {"x":1,"y":2}
//   a list or array: [...]; a [Serializable] class: {"Field":value,...}
//   a reference to an Object:
//     {"ref":"Child/Grandchild"}                the GameObject at that path below the prefab's root ("" is the root);
//                                               with "component":"Image" that component of it
//     {"asset":"UI/OrderBalloon"}               another asset by its Resources path (a prefab gives its root GameObject, or the
//                                               component of it that the field's type asks for)
//     {"placeholder":"Sprite","name":"coin"}    a blank named stand-in for art (Sprite, Texture2D, AudioClip, AnimationClip,
//                                               Material...), one object per type and name
//     {"type":"DemandEffect","fields":{...}}    an asset written in place (such as the ScriptableObjects of a list)
//   a UnityEvent (such as Button's "onClick"): its persistent calls, as the inspector stores them:
//     [{"target":"Path","component":"GameUI","method":"OnStartShiftClick","arg":NUMBER}, ...]
//     target: a path as in "ref"; component: the component of it whose method is called;
//     arg: optional, a number passed to the method's one parameter
// Types are named by simple name (the game's classes in the global namespace first, then the stand-ins in UnityEngine.*).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), Object> s_Placeholders = new Dictionary<(Type, string), Object>();
        static Dictionary<string, List<Type>> s_Types;
        static int s_TypesAssemblyCount;

        public static Object Load(string path) { return LoadAsset(path); }

        // A prefab loaded as a component type gives that component of its root.
        public static T Load<T>(string path) where T : Object
        {
            Object asset = LoadAsset(path);
            if (asset is T t) return t;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(object)go.GetComponent(typeof(T));
            return null;
        }

        static Object LoadAsset(string path)
        {
            if (s_Assets.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
            {
                EngineHost.s_DetachedDepth++;
                try { return new AssetReader(path).Read(doc.RootElement); }
                catch { s_Assets.Remove(path); throw; }
                finally { EngineHost.s_DetachedDepth--; }
            }
        }

        sealed class AssetReader
        {
            readonly string m_Path;
            GameObject m_Root;
            readonly List<(object, JsonElement)> m_PendingFields = new List<(object, JsonElement)>();
            readonly Dictionary<string, Object> m_SubAssets = new Dictionary<string, Object>();

            internal AssetReader(string path) { m_Path = path; }

            string FileName { get { return Path.GetFileName(m_Path); } }

            Exception Error(string message) { return new FormatException("Resources/" + m_Path + ".json: " + message); }

            // The asset is cached before its fields are read, so assets may refer to each other.
            internal Object Read(JsonElement doc)
            {
                if (doc.ValueKind == JsonValueKind.Object && doc.TryGetProperty("prefab", out JsonElement prefab))
                {
                    m_Root = Build(prefab, null);
                    if (!prefab.TryGetProperty("name", out _)) m_Root.m_Name = FileName;
                    s_Assets[m_Path] = m_Root;
                    if (doc.TryGetProperty("subassets", out JsonElement subassets))
                        foreach (JsonElement sub in subassets.EnumerateArray())
                        {
                            var asset = (Object)Cloner.CreateInstance(ResolveType(sub.GetProperty("type").GetString()));
                            asset.m_Name = sub.GetProperty("name").GetString();
                            m_SubAssets[asset.m_Name] = asset;
                            if (sub.TryGetProperty("fields", out JsonElement fields)) m_PendingFields.Add((asset, fields));
                        }
                    foreach ((object target, JsonElement fields) in m_PendingFields) Fill(target, fields);
                    return m_Root;
                }
                if (doc.ValueKind == JsonValueKind.Object && doc.TryGetProperty("type", out JsonElement typeName))
                {
                    Type type = ResolveType(typeName.GetString());
                    if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                        throw Error(type.Name + " is not an asset type; write a prefab");
                    var asset = (Object)Cloner.CreateInstance(type);
                    asset.m_Name = FileName;
                    s_Assets[m_Path] = asset;
                    if (doc.TryGetProperty("fields", out JsonElement fields)) Fill(asset, fields);
                    return asset;
                }
                throw Error("expected {\"prefab\":...} or {\"type\":...,\"fields\":...}");
            }

            // Objects and components first; their fields are set once the whole tree exists.
            GameObject Build(JsonElement e, Transform parent)
            {
                var go = new GameObject(e.TryGetProperty("name", out JsonElement name) ? name.GetString() : "GameObject");
                if (e.TryGetProperty("active", out JsonElement active)) go.m_ActiveSelf = active.GetBoolean();
                if (!ReferenceEquals(parent, null)) go.m_Transform.Attach(parent);
                if (e.TryGetProperty("components", out JsonElement components))
                    foreach (JsonElement c in components.EnumerateArray())
                    {
                        Type type = ResolveType(c.GetProperty("type").GetString());
                        if (!typeof(Component).IsAssignableFrom(type)) throw Error(type.Name + " is not a component");
                        Component component = go.AddComponent(type);
                        if (c.TryGetProperty("fields", out JsonElement fields)) m_PendingFields.Add((component, fields));
                    }
                if (e.TryGetProperty("children", out JsonElement children))
                    foreach (JsonElement child in children.EnumerateArray()) Build(child, go.m_Transform);
                return go;
            }

            void Fill(object target, JsonElement fields)
            {
                if (fields.ValueKind != JsonValueKind.Object) throw Error("\"fields\" of " + target.GetType().Name + " must be an object");
                foreach (JsonProperty p in fields.EnumerateObject())
                {
                    Type type = target.GetType();
                    FieldInfo f = FindField(type, p.Name);
                    if (f == null && p.Name.Length > 0) f = FindField(type, "m_" + char.ToUpperInvariant(p.Name[0]) + p.Name.Substring(1));
                    if (f != null) { f.SetValue(target, Value(p.Value, f.FieldType)); continue; }
                    PropertyInfo prop = FindProperty(type, p.Name);
                    if (prop == null) throw Error(type.Name + " has no field or settable property '" + p.Name + "'");
                    prop.SetValue(target, Value(p.Value, prop.PropertyType));
                }
            }

            static FieldInfo FindField(Type type, string name)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, flags);
                    if (f != null && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return f;
                }
                return null;
            }

            static PropertyInfo FindProperty(Type type, string name)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    PropertyInfo p = t.GetProperty(name, flags);
                    if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
                }
                return null;
            }

            object Value(JsonElement v, Type type)
            {
                if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
                if (typeof(Object).IsAssignableFrom(type)) return Reference(v, type);
                if (typeof(UnityEventBase).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.Array) return Event(v, type);
                if (type == typeof(string)) return v.GetString();
                if (type == typeof(bool)) return v.GetBoolean();
                if (type.IsEnum) return Enum.Parse(type, v.GetString());
                if (type.IsPrimitive) return Convert.ChangeType(Number(v), type, CultureInfo.InvariantCulture);
                if (type.IsArray)
                {
                    Type element = type.GetElementType();
                    Array array = Array.CreateInstance(element, v.GetArrayLength());
                    int i = 0;
                    foreach (JsonElement item in v.EnumerateArray()) array.SetValue(Value(item, element), i++);
                    return array;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type element = type.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (JsonElement item in v.EnumerateArray()) list.Add(Value(item, element));
                    return list;
                }
                if (type.IsValueType) return Struct(v, type);
                object instance = Cloner.CreateInstance(type);
                Fill(instance, v);
                return instance;
            }

            static object Number(JsonElement v) { return v.TryGetInt64(out long l) ? l : (object)v.GetDouble(); }

            object Struct(JsonElement v, Type type)
            {
                if (v.ValueKind == JsonValueKind.Array)
                {
                    float[] numbers = v.EnumerateArray().Select(i => (float)i.GetDouble()).ToArray();
                    if (type == typeof(Quaternion) && numbers.Length == 3) return Quaternion.Euler(numbers[0], numbers[1], numbers[2]);
                    ConstructorInfo ctor = type.GetConstructor(Enumerable.Repeat(typeof(float), numbers.Length).ToArray());
                    return ctor?.Invoke(numbers.Cast<object>().ToArray()) ?? throw Error(type.Name + " has no constructor of " + numbers.Length + " numbers");
                }
                object boxed = Activator.CreateInstance(type);
                Fill(boxed, v);
                return boxed;
            }

            // {"type":"Name","fields":{...}}: an asset of that type made in place, named after its type.
            Object Typed(JsonElement v, Type declared)
            {
                Type type = ResolveType(v.GetProperty("type").GetString());
                if (!declared.IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                    throw Error(type.Name + " cannot be written in place for a " + declared.Name);
                var asset = (Object)Cloner.CreateInstance(type);
                asset.m_Name = type.Name;
                Fill(asset, v.GetProperty("fields"));
                return asset;
            }

            Object Reference(JsonElement v, Type type)
            {
                if (v.ValueKind != JsonValueKind.Object)
                    throw Error("a reference to a " + type.Name + " is {\"ref\":...}, {\"asset\":...}, {\"placeholder\":...} or {\"type\":...,\"fields\":...}");
                if (v.TryGetProperty("ref", out JsonElement path))
                {
                    if (path.GetString().StartsWith("#", StringComparison.Ordinal))
                        return Adapt(m_SubAssets.TryGetValue(path.GetString().Substring(1), out Object sub) ? sub : throw Error("no subasset '" + path.GetString() + "'"), type);
                    Object target = FindInPrefab(path.GetString());
                    if (v.TryGetProperty("component", out JsonElement component)) target = GetComponent((GameObject)target, component.GetString());
                    return Adapt(target, type);
                }
                if (v.TryGetProperty("asset", out JsonElement assetPath))
                {
                    Object asset = LoadAsset(assetPath.GetString());
                    if (ReferenceEquals(asset, null)) throw Error("no asset Resources/" + assetPath.GetString() + ".json");
                    return Adapt(asset, type);
                }
                if (v.TryGetProperty("placeholder", out JsonElement placeholder))
                {
                    Type art = ResolveType(placeholder.GetString());
                    if (!type.IsAssignableFrom(art)) throw Error("a " + art.Name + " placeholder cannot go in a " + type.Name);
                    string name = v.GetProperty("name").GetString();
                    if (!s_Placeholders.TryGetValue((art, name), out Object blank))
                    {
                        blank = (Object)Cloner.CreateInstance(art);
                        blank.m_Name = name;
                        s_Placeholders[(art, name)] = blank;
                    }
                    return blank;
                }
                if (v.TryGetProperty("type", out _)) return Typed(v, type);
                throw Error("unknown reference " + v.GetRawText());
            }

            Object Adapt(Object o, Type type)
            {
                if (type.IsInstanceOfType(o)) return o;
                if (o is GameObject go && typeof(Component).IsAssignableFrom(type))
                    return go.GetComponent(type) ?? throw Error(go.name + " has no " + type.Name);
                throw Error(o.name + " is not a " + type.Name);
            }

            Component GetComponent(GameObject go, string typeName)
            {
                return go.GetComponent(ResolveType(typeName)) ?? throw Error(go.name + " has no " + typeName);
            }

            GameObject FindInPrefab(string path)
            {
                if (ReferenceEquals(m_Root, null)) throw Error("\"ref\" is only for prefabs");
                Transform t = m_Root.m_Transform;
                if (path.Length > 0)
                    foreach (string part in path.Split('/'))
                        t = t.m_Children.FirstOrDefault(c => c.m_GameObject.m_Name == part) ?? throw Error("no object '" + path + "' in the prefab");
                return t.m_GameObject;
            }

            // The persistent calls of a UnityEvent.
            object Event(JsonElement v, Type type)
            {
                var unityEvent = (UnityEventBase)Cloner.CreateInstance(type);
                foreach (JsonElement call in v.EnumerateArray())
                {
                    Component receiver = GetComponent(FindInPrefab(call.GetProperty("target").GetString()), call.GetProperty("component").GetString());
                    object argument = call.TryGetProperty("arg", out JsonElement arg) ? Number(arg) : null;
                    unityEvent.AddPersistentCall(receiver, call.GetProperty("method").GetString(), argument);
                }
                return unityEvent;
            }

            Type ResolveType(string name)
            {
                return Resources.ResolveType(name) ?? throw Error("no type named " + name);
            }
        }

        // By simple name among the stand-ins and the assemblies that use them (the game's global namespace first,
        // then UnityEngine.*).
        static Type ResolveType(string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_Types == null || (!s_Types.ContainsKey(name) && assemblies.Length != s_TypesAssemblyCount))
            {
                s_Types = new Dictionary<string, List<Type>>();
                s_TypesAssemblyCount = assemblies.Length;
                string stubs = typeof(Object).Assembly.GetName().Name;
                foreach (Assembly a in assemblies)
                {
                    if (a.IsDynamic || (a != typeof(Object).Assembly && !a.GetReferencedAssemblies().Any(r => r.Name == stubs))) continue;
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types)
                    {
                        if (!s_Types.TryGetValue(t.Name, out List<Type> list)) s_Types[t.Name] = list = new List<Type>();
                        list.Add(t);
                    }
                }
            }
            if (!s_Types.TryGetValue(name, out List<Type> candidates)) return null;
            return candidates.FirstOrDefault(t => t.Namespace == null)
                ?? candidates.FirstOrDefault(t => t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal))
                ?? candidates[0];
        }
    }
}
