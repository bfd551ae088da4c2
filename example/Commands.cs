// The typed commands: what a player and the engine deliver (taps, pointer events, keys, animation events,
// the Inspector), and looks at the scene (show, find, prefs). A command that acts plays one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Example
{
    public static class Commands
    {
        public static Action<string> Output = Console.WriteLine;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // An object by its path from a scene root ("UI/HUD/Btn_Spell1") or by its name (first match,
        // inactive objects included; "Map(Clone)#3" is the third object of that name).
        public static GameObject Find(string name)
        {
            var all = Engine.SceneObjects.ToList();
            var nth = Regex.Match(name, @"^(.*)#(\d+)$");
            if (nth.Success) return all.Where(g => g.name == nth.Groups[1].Value).ElementAtOrDefault(int.Parse(nth.Groups[2].Value) - 1);
            int cut = name.IndexOf('/');
            if (cut > 0)
                foreach (var root in all.Where(g => g.transform.parent == null && g.name == name.Substring(0, cut)))
                {
                    var t = root.transform.Find(name.Substring(cut + 1));
                    if (t != null) return t.gameObject;
                }
            return all.FirstOrDefault(g => g.name == name);
        }

        public static string PathOf(GameObject g)
            => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

        static List<string> Tokens(string line)
            => Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();

        public static void Run(string line)
        {
            var t = Tokens(line);
            if (t.Count == 0 || t[0].StartsWith("#")) return;
            int loads = Engine.ScenesLoaded;
            try
            {
                Do(t);
            }
            catch (Exception e)
            {
                Output("error: " + e.Message);
            }
            // A load takes effect at the end of a frame; one more frame runs the new scene's Start.
            if (Engine.ScenesLoaded == loads) return;
            Engine.Frame();
            Output("scene: " + SceneManager.GetActiveScene().name);
        }

        static void Do(List<string> t)
        {
            string rest = string.Join(" ", t.Skip(1));
            switch (t[0])
            {
                case "load":
                    if (int.TryParse(rest, out int index)) SceneManager.LoadScene(index);
                    else SceneManager.LoadScene(rest);
                    Engine.Frame();
                    break;
                case "run":
                    Engine.Run(float.Parse(rest, Inv));
                    break;
                case "click":
                    Act(rest, g => g.GetComponents<IPointerClickHandler>(), h => h.OnPointerClick(new PointerEventData()));
                    break;
                case "down":
                case "drag":
                case "up":
                    Pointer(t);
                    break;
                case "key":
                    // "key RightArrow run 0.5": the key is held from the command's first frame until it has run.
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), t[1], true);
                    Engine.PressKey(key);
                    try
                    {
                        if (t.Count > 2) Do(t.Skip(2).ToList());
                        else Engine.Frame();
                    }
                    finally
                    {
                        Engine.ReleaseKey(key);
                    }
                    break;
                case "send":
                    Send(Need(t[1]), t[2], t.Count > 3 ? t[3] : null);
                    Engine.Frame();
                    break;
                case "play":
                    Need(t[1]).GetComponent<Animator>().Play(t[2]);
                    Engine.Frame();
                    break;
                case "set":
                    Inspect(Need(t[1]), t[2], string.Join(" ", t.Skip(3)));
                    Engine.Frame();
                    break;
                case "show":
                    Show(Need(rest));
                    break;
                case "find":
                    foreach (var same in Engine.SceneObjects.Where(g => g.name.Contains(rest)).GroupBy(g => g.name))
                        foreach (var (g, n) in same.Select((g, n) => (g, n)))
                            Output(PathOf(g) + (same.Count() > 1 ? " (" + g.name + "#" + (n + 1) + ")" : string.Empty)
                                + (!g.activeSelf ? " (off)" : g.activeInHierarchy ? string.Empty : " (inactive)"));
                    break;
                case "prefs":
                    Output(File.Exists(PlayerPrefs.FilePath) ? File.ReadAllText(PlayerPrefs.FilePath).TrimEnd() : "(no saves)");
                    break;
                case "seed":
                    Random.InitState(int.Parse(rest));
                    break;
                default:
                    Output("unknown command: " + t[0]);
                    break;
            }
        }

        // An animation event or an Inspector-wired call: SendMessage; a method that answers (KeyCombo.Check)
        // is called on its component and its answer printed.
        static void Send(GameObject g, string method, string arg)
        {
            var answering = g.GetComponents<MonoBehaviour>().Select(c => (c, m: c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)))
                .FirstOrDefault(x => x.m != null && x.m.ReturnType != typeof(void) && arg == null);
            if (answering.m != null) Output(method + " returned " + Format(answering.m.Invoke(answering.c, null)));
            else g.SendMessage(method, arg);
        }

        static GameObject Need(string name) => Find(name) ?? throw new ArgumentException("no object named " + name);

        static void Act<T>(string name, Func<GameObject, T[]> handlers, Action<T> act)
        {
            var g = Need(name);
            if (!g.activeInHierarchy) Output(name + " is not active");
            else foreach (var h in handlers(g))
                try
                {
                    act(h);
                }
                catch (Exception e)
                {
                    // A tap's handler is the game's: the engine logs what it throws and plays on.
                    Engine.LogException(e);
                }
            Engine.Frame();
        }

        static void Pointer(List<string> t)
        {
            string name = string.Join(" ", t.Skip(1).Take(t.Count - 3));
            var data = new PointerEventData { position = new Vector2(float.Parse(t[t.Count - 2], Inv), float.Parse(t[t.Count - 1], Inv)) };
            if (t[0] == "down") Act(name, g => g.GetComponents<IPointerDownHandler>(), h => h.OnPointerDown(data));
            else if (t[0] == "drag") Act(name, g => g.GetComponents<IDragHandler>(), h => h.OnDrag(data));
            else Act(name, g => g.GetComponents<IPointerUpHandler>(), h => h.OnPointerUp(data));
        }

        // The Inspector: sets Component.field (or a property such as enabled), then OnValidate;
        // GameObject.active is the object's own checkbox.
        static void Inspect(GameObject g, string target, string value)
        {
            var parts = target.Split('.');
            if (target == "GameObject.active")
            {
                g.SetActive(bool.Parse(value));
                Output(target + " = " + g.activeSelf);
                return;
            }
            var c = g.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == parts[0])
                ?? throw new ArgumentException(g.name + " has no " + parts[0]);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var f = c.GetType().GetField(parts[1], all);
            var p = f == null ? c.GetType().GetProperty(parts[1], all) : null;
            var type = f?.FieldType ?? p?.PropertyType ?? throw new ArgumentException(parts[0] + " has no field " + parts[1]);
            var v = type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, Inv);
            if (f != null) f.SetValue(c, v);
            else p.SetValue(c, v);
            Engine.Call(c, "OnValidate");
            Output(target + " = " + Format(f != null ? f.GetValue(c) : p.GetValue(c)));
        }

        public static string Format(object v)
        {
            switch (v)
            {
                case null: return "null";
                case UnityEngine.Object o: return o ? o.name : "null";
                case string s: return "\"" + s + "\"";
                case float f: return f.ToString("0.###", Inv);
                case double d: return d.ToString("0.###", Inv);
                case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
                default: return Convert.ToString(v, Inv);
            }
        }

        static void Show(GameObject g)
        {
            Output(PathOf(g) + (g.activeInHierarchy ? " active" : " inactive") + (g.activeSelf ? string.Empty : " (self off)")
                + " tag " + g.tag + " position " + g.transform.position + " (time scale " + Format(Time.timeScale) + ")");
            foreach (var c in g.GetComponents<Component>())
                switch (c)
                {
                    case Text x: Output("  Text \"" + x.text + "\""); break;
                    case TMP_Text x: Output("  TMP \"" + x.text + "\"" + (x.geometry.Count > 0 && x.geometry[0] ? ", mesh " + Format(x.geometry[0].vertices.Take(4)) : string.Empty)); break;
                    case Image x: Output("  Image sprite " + Format(x.sprite) + ", colour " + x.color + ", fill " + Format(x.fillAmount) + ", size " + x.rectTransform.sizeDelta
                        + ", at " + x.rectTransform.anchoredPosition + (x.enabled ? string.Empty : ", disabled")); break;
                    case ParticleSystem x: Output("  ParticleSystem colours " + x.main.startColor.colorMin + " to " + x.main.startColor.colorMax + (x.isPlaying ? ", playing" : string.Empty)); break;
                    case PolygonCollider2D x: Output("  PolygonCollider2D points " + Format(Enumerable.Range(0, x.pathCount).Select(i => x.GetPath(i).Length))); break;
                    case Button x: Output("  Button " + (x.interactable ? "interactable" : "not interactable")); break;
                    case Slider x: Output("  Slider " + Format(x.value)); break;
                    case Scrollbar x: Output("  Scrollbar " + Format(x.value)); break;
                    case SpriteRenderer x: Output("  SpriteRenderer sprite " + Format(x.sprite) + ", colour " + x.color); break;
                    case Rigidbody2D x: Output("  Rigidbody2D velocity " + x.velocity + ", simulated " + x.simulated); break;
                    case AudioSource x: Output("  AudioSource clip " + Format(x.clip) + ", volume " + Format(x.volume) + ", pitch " + Format(x.pitch)); break;
                    case CinemachineVirtualCameraBase x: Output("  Camera priority " + x.m_Priority + (x.IsLive ? " (live)" : string.Empty)); break;
                    case Animator x:
                        Output("  Animator " + Format(x.runtimeAnimatorController) + ", state " + (x.CurrentState ?? "none") + ", speed " + Format(x.speed)
                            + ", " + string.Join(", ", x.Parameters.Select(p => p.Key + "=" + Format(p.Value))));
                        break;
                }
            foreach (var c in g.GetComponents<MonoBehaviour>().Where(c => c.GetType().Assembly != typeof(Engine).Assembly))
                Output("  " + c.GetType().Name + " " + string.Join(", ", c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                    .Select(f => f.Name + " " + Format(f.GetValue(c)))));
            if (g.transform.childCount > 0)
                Output("  children: " + string.Join(", ", Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).name)));
        }
    }
}
