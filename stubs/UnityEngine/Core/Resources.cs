// Stand-in for UnityEngine.Resources and TextAsset (Unity is the host and is not rebuilt): assets are read from
// files under Engine.ResourcesPath; prefabs are XML files (.prefab), read as described at PrefabReader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        internal TextAsset(byte[] bytes)
        {
            using StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true);
            m_Text = reader.ReadToEnd();
        }

        public string text => m_Text;
    }

    // The same file loaded twice gives the same object, as in Unity.
    public static class Resources
    {
        static readonly string[] s_TextExt = { ".txt", ".xml", ".bytes", ".json", ".html", ".htm", ".csv", ".yaml", ".md" };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Engine.ResourcesPath, path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            foreach (bool ignoreCase in new[] { false, true })
            {
                foreach (string f in files)
                {
                    if (string.Equals(Path.GetFileNameWithoutExtension(f), file, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    {
                        Object o = LoadFile(f, systemTypeInstance);
                        if (o != null)
                        {
                            return o;
                        }
                    }
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        // Every asset of that type in the folder and its subfolders.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Engine.ResourcesPath, path.TrimEnd('/'));
            if (!Directory.Exists(dir))
            {
                Object one = Load(path, systemTypeInstance);
                return one == null ? new Object[0] : new[] { one };
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, systemTypeInstance)).Where(o => o != null).ToArray();
        }

        internal static void Clear() => s_Cache.Clear();

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            // A PNG or JPEG requested as a Sprite always becomes a whole-image sprite with a
            // centred pivot here; in Unity that depends on the texture's import settings, and a
            // texture not imported as a sprite gives null.
            bool sprite = ext is ".png" or ".jpg" or ".jpeg" && type.IsAssignableFrom(typeof(Sprite)) && !type.IsAssignableFrom(typeof(Texture2D));
            string key = file + (sprite ? "|sprite" : "");
            if (!s_Cache.TryGetValue(key, out Object o))
            {
                byte[] bytes = File.ReadAllBytes(file);
                if (ext == ".prefab")
                {
                    o = PrefabReader.Read(Encoding.UTF8.GetString(bytes), name);
                }
                else if (s_TextExt.Contains(ext))
                {
                    o = new TextAsset(bytes);
                }
                else if (sprite)
                {
                    Texture2D tex = (Texture2D)LoadFile(file, typeof(Texture2D));
                    o = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
                else if (ext is ".png" or ".jpg" or ".jpeg")
                {
                    (int w, int h) = ImageSize(bytes);
                    o = new Texture2D(w, h);
                }
                else if (ext == ".mat")
                {
                    o = PrefabReader.ReadMaterial(Encoding.UTF8.GetString(bytes));
                }
                else
                {
                    // Other file types, such as audio, load as null here, whereas Unity imports
                    // them as their own asset types.
                    return null;
                }
                o.m_Name = name;
                s_Cache[key] = o;
            }
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return type.IsInstanceOfType(o) ? o : null;
        }

        static int BE(byte[] b, int i, int n)
        {
            int v = 0;
            for (int k = 0; k < n; k++)
            {
                v = (v << 8) | b[i + k];
            }
            return v;
        }

        // Width and height from a PNG header; 1x1 when there is none.
        static (int, int) ImageSize(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
            {
                return (BE(b, 16, 4), BE(b, 20, 4));
            }
            // Any JPEG, or a PNG shorter than its header, gives a 1x1 texture here, whereas in
            // Unity the texture has the image's real size.
            return (1, 1);
        }
    }

    // Prefab files: an XML tree.
    //   <GameObject name=".." tag=".." layer="5|UI" active="true|false">
    //     <RectTransform sizeDelta="100,20"/>   components: an element named by the type's simple (or full) name,
    //     <Text text="Hi" fontSize="14"/>       looked up in UnityEngine first, then the other loaded assemblies
    //     <GameObject name="Child">..</GameObject>
    //   </GameObject>
    // <Transform>/<RectTransform> set up the object's transform (a RectTransform replaces the Transform). An attribute
    // sets the field or settable property of that name, from text: numbers and bool (invariant culture), string,
    // enum names ("A|B" for flags), structs from comma-separated numbers matching a constructor (Vector2/3/4, Color
    // "r,g,b[,a]", Quaternion "x,y,z,w", Rect "x,y,w,h"). A UnityEngine.Object member takes
    // "@path/from/root" (the GameObject there, or its component of the member's type; "@" alone is the root) or
    // else a Resources path loaded as the member's type. Attributes are applied after the whole tree is built, in
    // document order. The prefab is a template: not in the scene, no messages; Instantiate makes live copies.
    // A .mat file is <Material shader="Standard" color="1,0,0,1"/> (attributes as above), or anything else for a
    // blank Standard material.
    internal static class PrefabReader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static GameObject Read(string xml, string name)
        {
            XElement rootElement = XDocument.Parse(xml).Root;
            List<(object, XElement)> pending = new List<(object, XElement)>();
            GameObject.s_TemplateDepth++;
            try
            {
                GameObject root = Build(rootElement, null, pending);
                foreach ((object target, XElement e) in pending)
                {
                    foreach (XAttribute a in e.Attributes())
                    {
                        Set(target, a.Name.LocalName, a.Value, root);
                    }
                }
                return root;
            }
            catch (Exception e) when (!(e is InvalidDataException))
            {
                throw new InvalidDataException("Prefab " + name + ": " + e.Message, e);
            }
            finally
            {
                GameObject.s_TemplateDepth--;
            }
        }

        static GameObject Build(XElement e, Transform parent, List<(object, XElement)> pending)
        {
            if (e.Name.LocalName != "GameObject")
            {
                throw new InvalidDataException("<GameObject> expected, found <" + e.Name.LocalName + ">");
            }
            GameObject go = new GameObject((string)e.Attribute("name") ?? "GameObject");
            go.tag = (string)e.Attribute("tag");
            string layer = (string)e.Attribute("layer");
            if (layer != null)
            {
                go.layer = int.TryParse(layer, out int l) ? l : LayerMask.NameToLayer(layer);
            }
            go.m_ActiveSelf = (string)e.Attribute("active") != "false";
            if (parent != null)
            {
                go.transform.SetParentCore(parent, false, false);
            }
            HashSet<Component> configured = new HashSet<Component>();
            foreach (XElement child in e.Elements())
            {
                if (child.Name.LocalName == "GameObject")
                {
                    Build(child, go.transform, pending);
                    continue;
                }
                Type t = FindType(child.Name.LocalName);
                Component c = go.m_Components.Find(x => x.GetType() == t && !configured.Contains(x)) ?? go.AddComponent(t);
                configured.Add(c);
                pending.Add((c, child));
            }
            return go;
        }

        internal static Material ReadMaterial(string text)
        {
            XElement e = null;
            try
            {
                e = XDocument.Parse(text).Root;
            }
            catch (System.Xml.XmlException)
            {
            }
            Material m = new Material(Shader.Find((string)e?.Attribute("shader") ?? "Standard"));
            foreach (XAttribute a in e?.Attributes() ?? Enumerable.Empty<XAttribute>())
            {
                if (a.Name.LocalName != "shader")
                {
                    Set(m, a.Name.LocalName, a.Value, null);
                }
            }
            return m;
        }

        static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type found))
            {
                return found;
            }
            for (int pass = 0; pass < 2 && found == null; pass++)
            {
                if (pass == 1)
                {
                    LoadAssembliesBeside();
                }
                IEnumerable<Assembly> all = new[] { typeof(Object).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")));
                found = all.SelectMany(Types).FirstOrDefault(t => (t.Name == name || t.FullName == name)
                    && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
            }
            return s_Types[name] = found ?? throw new InvalidDataException("no component type named " + name);
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        // Component types of assemblies not loaded yet (the project's scripts, other stand-ins) beside this program.
        static void LoadAssembliesBeside()
        {
            HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                string n = Path.GetFileNameWithoutExtension(dll);
                if (!loaded.Contains(n) && !n.StartsWith("System.") && !n.StartsWith("Microsoft."))
                {
                    try
                    {
                        Assembly.Load(AssemblyName.GetAssemblyName(dll));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        static void Set(object target, string name, string value, GameObject root)
        {
            for (Type k = target.GetType(); k != null; k = k.BaseType)
            {
                FieldInfo f = k.GetField(name, Members);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, root));
                    return;
                }
                PropertyInfo p = k.GetProperty(name, Members);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, root));
                    return;
                }
            }
            throw new InvalidDataException(target.GetType().Name + " has no settable member " + name);
        }

        static object Convert(string s, Type type, GameObject root)
        {
            if (type == typeof(string))
            {
                return s;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return s.Length == 0 ? null : s[0] == '@' ? Reference(s.Substring(1), type, root) : Resources.Load(s, type);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, s.Replace('|', ','), true);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            }
            string[] items = s.Split(',');
            foreach (ConstructorInfo c in type.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length == items.Length && ps.All(p => p.ParameterType.IsPrimitive))
                {
                    return c.Invoke(ps.Select((p, i) => Convert(items[i].Trim(), p.ParameterType, root)).ToArray());
                }
            }
            throw new InvalidDataException("cannot read '" + s + "' as " + type.Name);
        }

        static object Reference(string path, Type type, GameObject root)
        {
            Transform t = root == null ? null : path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null)
            {
                throw new InvalidDataException("no object at @" + path);
            }
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                return t.gameObject;
            }
            return t.gameObject.GetComponent(type) ?? throw new InvalidDataException("no " + type.Name + " at @" + path);
        }
    }
}
