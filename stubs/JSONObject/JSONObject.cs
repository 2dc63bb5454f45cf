// Stand-in for the JSONObject plug-in: a JSON tree that src builds, reads and prints; parsing is done by System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public bool b;

    public float f { get { return n; } }
    public bool IsArray { get { return type == Type.ARRAY; } }
    public bool IsNumber { get { return type == Type.NUMBER; } }
    public JSONObject this[int index] { get { return list[index]; } }

    public JSONObject() { }

    public JSONObject(string text) : this(text, -2, false, false) { }

    public JSONObject(string text, int maxDepth) : this(text, maxDepth, false, false) { }

    // maxDepth and the two flags are accepted for the callers' sake; text that is not JSON leaves a NULL object.
    public JSONObject(string text, int maxDepth, bool storeExcessLevels, bool strict)
    {
        if (string.IsNullOrEmpty(text)) return;
        try
        {
            // System.Text.Json's default limit of 64 nesting levels applies here whatever maxDepth
            // asks for, and deeper text, like any other text that fails to parse, leaves a NULL
            // object.
            using (JsonDocument doc = JsonDocument.Parse(text))
                Fill(doc.RootElement);
        }
        catch (JsonException)
        {
            type = Type.NULL;
            list.Clear();
            keys.Clear();
        }
    }

    JSONObject(JsonElement e) { Fill(e); }

    void Fill(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    keys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement item in e.EnumerateArray()) list.Add(new JSONObject(item));
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                n = (float)e.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = e.GetBoolean();
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT) return null;
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    public void AddField(string name, JSONObject value)
    {
        type = Type.OBJECT;
        keys.Add(name);
        list.Add(value ?? new JSONObject());
    }

    public void AddField(string name, string value)
    {
        JSONObject v = new JSONObject();
        if (value != null) { v.type = Type.STRING; v.str = value; }
        AddField(name, v);
    }

    public void AddField(string name, int value)
    {
        JSONObject v = new JSONObject();
        v.type = Type.NUMBER;
        v.n = value;
        AddField(name, v);
    }

    // Replaces the value under name, or adds it when the name is new.
    public void SetField(string name, JSONObject value)
    {
        int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        if (i < 0) AddField(name, value);
        else list[i] = value ?? new JSONObject();
    }

    // Compact JSON; strings come out quoted.
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Print(sb);
        return sb.ToString();
    }

    void Print(StringBuilder sb)
    {
        switch (type)
        {
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    Quote(sb, keys[i]);
                    sb.Append(':');
                    list[i].Print(sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    list[i].Print(sb);
                }
                sb.Append(']');
                break;
            case Type.STRING: Quote(sb, str); break;
            case Type.NUMBER:
                if (n == Math.Floor(n) && Math.Abs(n) < 1e15f) sb.Append(((long)n).ToString(CultureInfo.InvariantCulture));
                else sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            default: sb.Append("null"); break;
        }
    }

    static void Quote(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }
}
