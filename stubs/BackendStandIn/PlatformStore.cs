// Stand-in for the platform REST back end (/api/v1): every resource prefix is a list of JSON records
// kept in memory and really created, queried (filters, sorters, paging, embeds), read, patched and
// deleted. Models, tokens and bookmarks get the few fields the platform derives for them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public class PlatformStore
    {
        // Keys that arrive as a list of names and are read back, when embedded, as the records of
        // another prefix.
        private static readonly Dictionary<string, string> NamedLinks = new Dictionary<string, string>
        {
            { "tags", "tags" },
        };

        private static readonly Regex FilterSegment = new Regex(@"([&|]?)([^\[\]&|]+)\[([^\]]*)\]");
        private static readonly Regex FilterOperator = new Regex(@"([&|]?)([^&|]+)");

        private readonly StandInServer server;
        private readonly Dictionary<string, List<JObject>> resources = new Dictionary<string, List<JObject>>();

        public PlatformStore(StandInServer server, string userName)
        {
            this.server = server;
            Records("users").Add(new JObject { ["id"] = server.SignIn.UserId, ["username"] = userName });
        }

        public List<JObject> Records(string prefix)
        {
            if (!resources.TryGetValue(prefix, out var list))
                resources[prefix] = list = new List<JObject>();
            return list;
        }

        /// <summary>The record with this id (or slug), or null.</summary>
        public JObject Find(string prefix, string idOrSlug)
        {
            return idOrSlug == null ? null : Records(prefix).FirstOrDefault(r => Text(r["id"]) == idOrSlug || Text(r["slug"]) == idOrSlug);
        }

        public Reply Handle(Request request, SignIn signIn)
        {
            var refusal = signIn.CheckAccessToken(request.Authorization);
            if (refusal != null)
                return Reply.Error(401, refusal == "Token expired" ? refusal : "Unauthorized", refusal);
            var caller = signIn.UserId;
            var parts = request.Path.Substring("/api/v1/".Length).Trim('/').Split('/');
            var prefix = parts[0];
            var id = parts.Length > 1 ? parts[1] : null;
            var body = string.IsNullOrEmpty(request.Body) ? new JObject() : JObject.Parse(request.Body);
            if (parts.Length <= 2)
            {
                if (request.Method == "GET" && id != null)
                    return Show(prefix, Find(prefix, id), (request.Query["embed"] ?? "").Split(','), caller);
                if (request.Method == "POST" && id == "query")
                    return Query(prefix, body, caller);
                if (request.Method == "POST" && id == null)
                    return Create(prefix, body, caller);
                if (request.Method == "PATCH" && id != null)
                    return Patch(prefix, Find(prefix, id), body, caller);
                if (request.Method == "DELETE" && id != null)
                    return Delete(prefix, id, caller);
            }
            return Reply.Error(404, "Not found", "No route " + request.Method + " " + request.Path);
        }

        private Reply Show(string prefix, JObject record, IEnumerable<string> embeds, string caller)
        {
            return record == null ? NotFound(prefix) : Success(new JObject { ["data"] = View(prefix, record, embeds, caller) });
        }

        private Reply Query(string prefix, JObject body, string caller)
        {
            var filters = (body["filters"] as JObject)?.Properties().ToList() ?? new List<JProperty>();
            IEnumerable<JObject> found = Records(prefix).Where(r => filters.All(f => Matches(r, f.Name, f.Value, caller)));
            IOrderedEnumerable<JObject> sorted = null;
            foreach (var sorter in (body["sorters"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                var comparer = Comparer<JToken>.Create(Compare);
                var descending = Text(sorter.Value) == "desc";
                Func<JObject, JToken> key = r => r[sorter.Name];
                sorted = sorted == null
                    ? (descending ? found.OrderByDescending(key, comparer) : found.OrderBy(key, comparer))
                    : (descending ? sorted.ThenByDescending(key, comparer) : sorted.ThenBy(key, comparer));
            }
            var all = (sorted ?? found).ToList();
            var limit = (int?)body["limit"] ?? 10;
            int.TryParse(Text(body["offset"]), out var offset);
            var embeds = body["embed"]?.Select(Text) ?? Enumerable.Empty<string>();
            return Success(new JObject
            {
                ["data"] = new JObject
                {
                    ["result"] = new JArray(all.Skip(offset).Take(limit).Select(r => View(prefix, r, embeds, caller))),
                    ["pagination"] = new JObject
                    {
                        ["limit"] = limit,
                        ["next_offset"] = offset + limit < all.Count ? (offset + limit).ToString() : null,
                    },
                },
            });
        }

        private Reply Create(string prefix, JObject body, string caller)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var record = new JObject { ["id"] = Guid.NewGuid().ToString() };
            Apply(record, body);
            record["created_at"] = now;
            record["updated_at"] = now;
            switch (prefix)
            {
                case "models":
                    var slug = Regex.Replace((Text(record["title"]) ?? "model").ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
                    record["slug"] = Find(prefix, slug) == null ? slug : slug + "-" + Records(prefix).Count;
                    record["status"] = "inactive";
                    record["user_id"] = caller;
                    // the id of the model on the geometry back end
                    record["guid"] = Guid.NewGuid().ToString();
                    record["thumbnail_url"] = $"{server.BaseUrl}/thumbnails/{record["id"]}.png";
                    break;
                case "tokens":
                    var tokenModel = Find("models", Text(body["id"]));
                    if (tokenModel == null)
                        return NotFound("models");
                    record["access_token"] = SignIn.Random();
                    record["model_view_url"] = server.BaseUrl;
                    record["guid"] = tokenModel["guid"];
                    break;
                case "bookmarks":
                    var model = Find("models", Text(body["model_id"]));
                    if (model == null)
                        return NotFound("models");
                    record["model_id"] = model["id"];
                    record["user_id"] = caller;
                    Records(prefix).Add(record);
                    return Success(new JObject { ["data"] = new JObject() });
            }
            Records(prefix).Add(record);
            return Success(new JObject { ["data"] = View(prefix, record, new string[0], caller) });
        }

        private Reply Patch(string prefix, JObject record, JObject body, string caller)
        {
            if (record == null)
                return NotFound(prefix);
            body.Remove("id");
            var patched = Apply(record, body);
            record["updated_at"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return Success(new JObject { ["patched_properties"] = new JArray(patched), ["data"] = View(prefix, record, new string[0], caller) });
        }

        private Reply Delete(string prefix, string id, string caller)
        {
            // a bookmark is deleted by its model's id, for the caller
            var record = prefix == "bookmarks"
                ? Records(prefix).FirstOrDefault(r => Text(r["model_id"]) == id && Text(r["user_id"]) == caller)
                : Find(prefix, id);
            if (record == null)
                return NotFound(prefix);
            Records(prefix).Remove(record);
            return Success(new JObject());
        }

        /// <summary>Copies the body's keys into the record, names of linked records as their ids.</summary>
        private List<string> Apply(JObject record, JObject body)
        {
            foreach (var property in body.Properties())
            {
                if (NamedLinks.TryGetValue(property.Name, out var linked) && property.Value is JArray names)
                    record["_" + property.Name] = new JArray(names.Select(n => Named(linked, Text(n))["id"]));
                else
                    record[property.Name] = property.Value.DeepClone();
            }
            return body.Properties().Select(p => p.Name).ToList();
        }

        private JObject Named(string prefix, string name)
        {
            var record = Records(prefix).FirstOrDefault(r => Text(r["name"]) == name);
            if (record == null)
                Records(prefix).Add(record = new JObject { ["id"] = Guid.NewGuid().ToString(), ["name"] = name });
            return record;
        }

        /// <summary>The record as sent: without hidden keys, with the asked-for embeds.</summary>
        private JObject View(string prefix, JObject record, IEnumerable<string> embeds, string caller)
        {
            var view = new JObject(record.Properties().Where(p => !p.Name.StartsWith("_")));
            foreach (var embed in embeds.Where(e => !string.IsNullOrEmpty(e)))
            {
                var value = Embed(record, embed.ToLowerInvariant(), caller);
                if (value != null)
                    view[embed.ToLowerInvariant()] = value;
            }
            return view;
        }

        private JToken Embed(JObject record, string name, string caller)
        {
            switch (name)
            {
                case "user":
                    var user = Find("users", Text(record["user_id"]));
                    return user == null ? null : new JObject(user.Properties());
                case "bookmark":
                    return new JObject { ["bookmarked"] = Bookmarked(record, caller) };
                case "backend_ticket":
                    // a ticket names the model it opens
                    var ticket = new JObject { ["id"] = SignIn.Random(), ["model_id"] = record["id"] };
                    Records("tickets").Add(ticket);
                    return new JObject { ["ticket"] = ticket["id"] };
            }
            if (NamedLinks.TryGetValue(name, out var linked))
                return new JArray(((record["_" + name] as JArray) ?? new JArray()).Select(i => Find(linked, Text(i))).Where(r => r != null).Select(r => new JObject(r.Properties())));
            return null;
        }

        private bool Bookmarked(JObject model, string caller)
        {
            return Records("bookmarks").Any(b => Text(b["model_id"]) == Text(model["id"]) && Text(b["user_id"]) == caller);
        }

        /// <summary>
        /// One filter of a query: the key joins conditions "prop[op]" with &amp; or | (one property's
        /// operators share its brackets, "title[=|%]"); the value is the single condition's value or
        /// an array with one value per condition. Evaluated left to right.
        /// </summary>
        private bool Matches(JObject record, string key, JToken value, string caller)
        {
            var conditions = new List<(string Joiner, string Property, string Operator)>();
            foreach (Match segment in FilterSegment.Matches(key))
                foreach (Match op in FilterOperator.Matches(segment.Groups[3].Value))
                    conditions.Add((op.Index == 0 ? segment.Groups[1].Value : op.Groups[1].Value, segment.Groups[2].Value, op.Groups[2].Value));
            var values = conditions.Count == 1 ? new[] { value } : ((JArray)value).ToArray();
            var result = false;
            for (int i = 0; i < conditions.Count; i++)
            {
                var holds = Holds(record, conditions[i].Property, conditions[i].Operator, values[i], caller);
                result = i == 0 ? holds : conditions[i].Joiner == "|" ? result || holds : result && holds;
            }
            return result;
        }

        private bool Holds(JObject record, string property, string op, JToken value, string caller)
        {
            // "shared" means: shared with the caller
            if (property == "visibility" && op == "=" && Text(value) == "shared")
                return Records("model_sharing").Any(s => Text(s["model_id"]) == Text(record["id"]) && Text(s["user_id"]) == caller);
            // the SDK's query classes name the id "uuid"
            var field = property == "bookmarked" ? new JValue(Bookmarked(record, caller)) : record[property == "uuid" ? "id" : property];
            var text = Text(field);
            switch (op)
            {
                case "=": return text == Text(value);
                case "!=": return text != Text(value);
                case "?": return text == null;
                case "!?": return text != null;
                case ",": return value is JArray list && list.Any(v => Text(v) == text);
                case "%": return text != null && Regex.IsMatch(text, Regex.Escape(Text(value)).Replace("%", ".*"), RegexOptions.IgnoreCase | RegexOptions.Singleline);
                case ">": return text != null && Compare(field, value) > 0;
                case "<": return text != null && Compare(field, value) < 0;
                case ">=": return text != null && Compare(field, value) >= 0;
                case "<=": return text != null && Compare(field, value) <= 0;
            }
            throw new JsonException("Unknown filter operator " + op);
        }

        private static int Compare(JToken a, JToken b)
        {
            if (double.TryParse(Text(a), NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                && double.TryParse(Text(b), NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                return x.CompareTo(y);
            return string.CompareOrdinal(Text(a), Text(b));
        }

        private static string Text(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return null;
            if (token.Type == JTokenType.Boolean)
                return (bool)token ? "true" : "false";
            return token is JValue value ? Convert.ToString(value.Value, CultureInfo.InvariantCulture) : token.ToString(Formatting.None);
        }

        private static Reply Success(JObject reply)
        {
            reply.AddFirst(new JProperty("success", true));
            return Reply.Json(200, reply);
        }

        private static Reply NotFound(string prefix)
        {
            return Reply.Error(404, "Not found", "No such record in " + prefix);
        }
    }
}
