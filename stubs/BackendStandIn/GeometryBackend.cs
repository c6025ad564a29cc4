// Stand-in for the geometry back end (REST API v2), a plain compute server: models with their
// file, status and default values; sessions opened by ticket with their actions; outputs and
// exports computed from the parameter values received (a text listing them, and the sdTF given to
// the sdTF parameter), ready after a short delay and fetched through the cache actions; sdTF and
// file assets with upload URLs; the errors the SDK maps (expired token, gone session, rate limit,
// invalid parameter value).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public class GeometryBackend
    {
        private class Model
        {
            public string Id, FileType, Status = "not_uploaded";
            public byte[] File;
            public bool UploadReported;
            public Dictionary<string, string> Defaults = Parameters.ToDictionary(p => p.Id, p => p.Default);
        }

        private class Session
        {
            public string Id;
            public Model Model;
            public bool Closed;
            public List<DateTime> Customizations = new List<DateTime>();
        }

        private class Asset
        {
            public string Id, ModelId, Namespace, ParameterId, ContentType;
            public long? Length;
            public byte[] Bytes;
        }

        private class Computation
        {
            public string Id;
            public DateTime ReadyAt;
            public Asset Text, Sdtf;
        }

        private class Parameter
        {
            public string Id, Name, Type, Visualization, Default;
            public double? Min, Max;
        }

        private static readonly Parameter[] Parameters =
        {
            new Parameter { Id = "6f1c1c50-0c59-4a2b-9d0e-1f6a8c9b1a01", Name = "Length", Type = "Float", Visualization = "slider", Default = "10", Min = 0, Max = 100 },
            new Parameter { Id = "6f1c1c50-0c59-4a2b-9d0e-1f6a8c9b1a02", Name = "Label", Type = "String", Visualization = "text", Default = "A0" },
            new Parameter { Id = "6f1c1c50-0c59-4a2b-9d0e-1f6a8c9b1a03", Name = "Shape", Type = "sMesh", Visualization = "text" },
            new Parameter { Id = "6f1c1c50-0c59-4a2b-9d0e-1f6a8c9b1a04", Name = "Attachment", Type = "File", Visualization = "text" },
        };
        private const string OutputId = "b2d7e0a4-3c1e-4f7b-8f55-0a4d2c7e9b10", ExportId = "c3e8f1b5-4d2f-4a8c-9a66-1b5e3d8fac20";
        private const int ComputeMilliseconds = 300, CustomizationsPerWindow = 3, WindowSeconds = 3;

        private readonly StandInServer server;
        private readonly Dictionary<string, Model> models = new Dictionary<string, Model>();
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly Dictionary<string, Asset> assets = new Dictionary<string, Asset>();
        private readonly Dictionary<string, Computation> computations = new Dictionary<string, Computation>();

        /// <summary>Models, model tokens and tickets come from the platform stand-in of the server.</summary>
        public GeometryBackend(StandInServer server)
        {
            this.server = server;
        }

        private string baseUrl => server.BaseUrl;

        /// <summary>Null for a model token the platform issued that has not run out, else why not.</summary>
        private string TokenProblem(string token)
        {
            var record = server.Platform.Records("tokens").FirstOrDefault(t => (string)t["access_token"] == token);
            if (record == null)
                return "Invalid token";
            var lifetime = (long?)record["lifetime"];
            return lifetime != null && (long)record["created_at"] + lifetime < DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? "Token expired" : null;
        }

        /// <summary>The back end's state of the platform model with this geometry id (its "guid"), or null.</summary>
        private Model Find(string id)
        {
            if (!models.TryGetValue(id, out var model))
            {
                var platformModel = server.Platform.Records("models").FirstOrDefault(m => (string)m["guid"] == id);
                if (platformModel == null)
                    return null;
                models[id] = model = new Model { Id = id, FileType = (string)platformModel["ftype"] ?? "gh" };
            }
            return model;
        }

        /// <summary>The model a ticket of the platform opens, or null.</summary>
        private Model FindByTicket(string ticket)
        {
            var record = server.Platform.Records("tickets").FirstOrDefault(t => (string)t["id"] == ticket);
            var platformModel = record == null ? null : server.Platform.Find("models", (string)record["model_id"]);
            return platformModel == null ? null : Find((string)platformModel["guid"]);
        }

        /// <summary>Answers the request, or returns null when it is not one of this back end's paths.</summary>
        public Reply Handle(Request request)
        {
            var path = request.Path.Trim('/').Split('/');
            if (path.Length == 3 && path[0] == "upload" && request.Method == "PUT")
                return Upload(path[1], path[2], request);
            if (path.Length == 2 && path[0] == "asset" && assets.TryGetValue(path[1], out var asset) && asset.Bytes != null)
                return Bytes(asset.Bytes, asset.ContentType);
            if (path.Length < 2 || path[0] != "api" || path[1] != "v2")
                return null;
            var auth = request.Authorization;
            string problem = auth != null && auth.StartsWith("Bearer ") ? TokenProblem(auth.Substring(7)) : "Missing token";
            if (problem != null)
                return Error(401, "SdUnauthorizedError", problem);
            if (path.Length < 4)
                return NotServed(request);
            var body = string.IsNullOrEmpty(request.Body) ? new JObject() : JToken.Parse(request.Body);
            string route = request.Method + " " + string.Join("/", path.Skip(2).Take(2)) + (path.Length > 4 ? "/" + string.Join("/", path.Skip(4)) : "");
            var model = path[2] == "model" ? Find(path[3]) : null;
            if (model != null)
            {
                if (route == "GET model/" + model.Id) return Json(ModelContext(model));
                if (route == "GET model/" + model.Id + "/file/download" && model.File != null) return Bytes(model.File, "application/octet-stream");
                if (route == "PATCH model/" + model.Id + "/parameter/defval") return SetDefaults(model, (JObject)body);
            }
            if (route == "POST ticket/" + path[3])
            {
                var ticketModel = FindByTicket(path[3]);
                return ticketModel == null ? Error(404, "SdTicketError", "Unknown ticket") : OpenSession(ticketModel);
            }
            if (path[2] == "session")
            {
                if (!sessions.TryGetValue(path[3], out var session) || session.Closed)
                    return Error(410, "SdSessionGoneError", "The session is gone, please open a new one");
                return SessionRequest(session, string.Join("/", path.Skip(4)), request.Method, body);
            }
            return NotServed(request);
        }

        private static Reply NotServed(Request request)
        {
            return Error(404, "SdNotFoundError", "Not found: " + request.Method + " " + request.Path);
        }

        private Reply SessionRequest(Session session, string rest, string method, JToken body)
        {
            var model = session.Model;
            var sub = rest.Split('/');
            switch (method + " " + rest)
            {
                case "POST close":
                    session.Closed = true;
                    return Json(new JObject());
                case "PUT output":
                    session.Customizations.RemoveAll(t => t < DateTime.UtcNow.AddSeconds(-WindowSeconds));
                    if (session.Customizations.Count >= CustomizationsPerWindow)
                    {
                        var limited = Error(429, "SdRateLimitErrorGeneric", "Too many customizations, please retry later");
                        limited.Headers["Retry-After"] = Math.Ceiling((session.Customizations[0].AddSeconds(WindowSeconds) - DateTime.UtcNow).TotalSeconds).ToString(CultureInfo.InvariantCulture);
                        return limited;
                    }
                    session.Customizations.Add(DateTime.UtcNow);
                    return Compute(model, (JObject)body, c => new JObject { ["outputs"] = new JObject { [OutputId] = Output(c) } });
                case "PUT output/cache":
                    return Json(new JObject { ["outputs"] = Cached((JObject)body, Output) });
                case "PUT export":
                    if ((string)body["exports"]?["id"] != ExportId)
                        return Error(400, "SdRequestError", "Unknown export");
                    return Compute(model, (JObject)body["parameters"] ?? new JObject(), c => new JObject { ["exports"] = new JObject { [ExportId] = Export(c) } });
                case "PUT export/cache":
                    return Json(new JObject { ["exports"] = Cached((JObject)body, Export) });
                case "POST sdtf/upload":
                    var parts = body.Select(part => NewAsset(model, (string)part["namespace"], null, "model/vnd.sdtf", length: (long?)part["content_length"]));
                    return Json(new JObject { ["asset"] = new JObject { ["sdtf"] = new JArray(parts.Select(a => Definition(a))) } });
                case "POST file/upload":
                    var files = ((JObject)body).Properties().ToDictionary(p => p.Name, p => (JToken)Definition(NewAsset(model, null, p.Name, (string)p.Value["format"], length: (long?)p.Value["size"])));
                    return Json(new JObject { ["asset"] = new JObject { ["file"] = JObject.FromObject(files) } });
            }
            var stored = assets.Values.Where(a => a.ModelId == model.Id && a.Bytes != null).ToList();
            if (method == "GET" && sub.Length == 3 && sub[0] == "sdtf" && sub[2] == "list")
                return Json(new JObject { ["list"] = new JObject { ["sdtf"] = new JArray(stored.Where(a => a.ParameterId == null && a.Namespace == sub[1]).Select(a => new JObject { ["id"] = a.Id, ["namespace"] = a.Namespace, ["size"] = a.Bytes.Length })) } });
            if (method == "GET" && sub.Length == 3 && sub[0] == "file" && sub[2] == "list")
                return Json(new JObject { ["list"] = new JObject { ["file"] = new JArray(stored.Where(a => a.ParameterId == sub[1]).Select(a => new JObject { ["id"] = a.Id, ["parameterId"] = a.ParameterId, ["size"] = a.Bytes.Length })) } });
            var found = method != "GET" ? null
                : sub.Length == 2 && sub[0] == "sdtf" ? stored.FirstOrDefault(a => a.Id == sub[1] && a.Namespace != null)
                : sub.Length == 3 && sub[0] == "file" ? stored.FirstOrDefault(a => a.Id == sub[2] && a.ParameterId == sub[1])
                : null;
            return found != null ? Bytes(found.Bytes, found.ContentType) : Error(404, "SdNotFoundError", "Not found: " + rest);
        }

        private JObject ModelContext(Model model)
        {
            // the check of an uploaded model is done by the next look at it
            if (model.Status == "uploaded" && model.UploadReported)
                model.Status = "confirmed";
            model.UploadReported = model.Status == "uploaded";
            var context = Definitions(model);
            context["model"] = new JObject { ["id"] = model.Id, ["stat"] = model.Status };
            context["setting"] = new JObject
            {
                ["compute"] = new JObject { ["ftype"] = model.FileType, ["max_comp_time"] = 30000 },
                ["auth"] = new JObject { ["ticket"] = new JObject { ["backendaccess"] = true } }
            };
            context["file"] = new JObject { ["upload"] = baseUrl + "/upload/model/" + model.Id, ["download"] = baseUrl + "/api/v2/model/" + model.Id + "/file/download" };
            return context;
        }

        private JObject Definitions(Model model)
        {
            return new JObject
            {
                ["parameters"] = new JObject(Parameters.Select(p => new JProperty(p.Id, new JObject
                {
                    ["id"] = p.Id, ["name"] = p.Name, ["type"] = p.Type, ["defval"] = model.Defaults[p.Id], ["structure"] = "item",
                    ["visualization"] = p.Visualization, ["min"] = p.Min, ["max"] = p.Max, ["decimalplaces"] = p.Min == null ? null : (int?)2, ["choices"] = new JArray()
                }))),
                ["outputs"] = new JObject { [OutputId] = OutputDefinition() },
                ["exports"] = new JObject { [ExportId] = new JObject { ["id"] = ExportId, ["name"] = "Report", ["type"] = "download" } }
            };
        }

        private static JObject OutputDefinition()
        {
            return new JObject
            {
                ["id"] = OutputId, ["name"] = "Result", ["order"] = 0,
                // the sdTF given to the Shape parameter comes back as it is: its chunk is named by the parameter id
                ["chunks"] = new JArray(new JObject { ["id"] = "d4f9a2c6-5e3a-4b9d-8b77-2c6f4e9abd30", ["name"] = "Result", ["typeHint"] = "string" },
                    new JObject { ["id"] = Parameters[2].Id, ["name"] = Parameters[2].Name, ["typeHint"] = "rhino.mesh" })
            };
        }

        private Reply OpenSession(Model model)
        {
            var session = new Session { Id = Guid.NewGuid().ToString(), Model = model };
            sessions[session.Id] = session;
            string href = baseUrl + "/api/v2/session/" + session.Id;
            var actions = new[] { "close", "close", "customize", "output", "cache", "output/cache", "export", "export", "export-cache", "export/cache", "sdtf-upload", "sdtf/upload", "file-upload", "file/upload" };
            var result = Definitions(model);
            result["sessionId"] = session.Id;
            result["actions"] = new JArray(Enumerable.Range(0, actions.Length / 2).Select(i => new JObject { ["name"] = actions[2 * i], ["href"] = href + "/" + actions[2 * i + 1] }));
            ((JArray)result["actions"]).Add(new JObject { ["name"] = "defaultparam", ["href"] = baseUrl + "/api/v2/model/" + model.Id + "/parameter/defval" });
            return Json(result);
        }

        /// <summary>Checks the values against the parameter definitions; returns the error message or null.</summary>
        private string Invalid(Model model, JObject values)
        {
            foreach (var value in values.Properties())
            {
                var parameter = Parameters.FirstOrDefault(p => p.Id == value.Name);
                string text = (string)value.Value;
                if (parameter == null)
                    return "Unknown parameter " + value.Name;
                if (parameter.Min != null && !(double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) && number >= parameter.Min && number <= parameter.Max))
                    return $"Parameter {parameter.Name}: {text} is not a number between {parameter.Min} and {parameter.Max}";
                if (parameter.Type.StartsWith("s") && !assets.Values.Any(a => a.Id == text && a.ModelId == model.Id && a.Namespace != null && a.Bytes != null))
                    return $"Parameter {parameter.Name}: {text} is no uploaded sdTF asset";
                if (parameter.Type == "File" && !assets.Values.Any(a => a.Id == text && a.ParameterId == parameter.Id && a.Bytes != null))
                    return $"Parameter {parameter.Name}: {text} is no uploaded file";
            }
            return null;
        }

        private Reply SetDefaults(Model model, JObject values)
        {
            string invalid = Invalid(model, values);
            if (invalid != null)
                return Error(400, "SdParameterValidationError", invalid);
            foreach (var value in values.Properties())
                model.Defaults[value.Name] = (string)value.Value;
            return Json(new JObject());
        }

        private Reply Compute(Model model, JObject given, Func<Computation, JObject> reply)
        {
            string invalid = Invalid(model, given);
            if (invalid != null)
                return Error(400, "SdParameterValidationError", invalid);
            var values = new Dictionary<string, string>(model.Defaults);
            foreach (var value in given.Properties())
                values[value.Name] = (string)value.Value;
            var text = string.Join("\n", Parameters.Select(p => p.Name + "=" + values[p.Id]));
            var computation = new Computation
            {
                Id = Guid.NewGuid().ToString(),
                ReadyAt = DateTime.UtcNow.AddMilliseconds(ComputeMilliseconds),
                Text = NewAsset(model, null, null, "text/plain", Encoding.UTF8.GetBytes(text)),
            };
            string shape = values[Parameters[2].Id];
            if (shape != null)
                computation.Sdtf = assets[shape];
            computations[computation.Id] = computation;
            return Json(reply(computation));
        }

        private JObject Cached(JObject versions, Func<Computation, JObject> item)
        {
            return new JObject(versions.Properties().Where(p => computations.ContainsKey((string)p.Value)).Select(p => new JProperty(p.Name, item(computations[(string)p.Value]))));
        }

        private JObject Output(Computation computation)
        {
            var output = OutputDefinition();
            output["version"] = computation.Id;
            if (!Ready(computation, output))
                return output;
            var content = new JArray(Content(computation.Text, "txt"));
            if (computation.Sdtf != null)
                content.Add(Content(computation.Sdtf, "sdtf"));
            output["content"] = content;
            return output;
        }

        private JObject Export(Computation computation)
        {
            var export = new JObject { ["id"] = ExportId, ["name"] = "Report", ["type"] = "download", ["version"] = computation.Id };
            if (!Ready(computation, export))
                return export;
            export["filename"] = "Report.txt";
            export["content"] = new JArray(Content(computation.Text, "txt"));
            return export;
        }

        private static bool Ready(Computation computation, JObject item)
        {
            int delay = (int)Math.Ceiling((computation.ReadyAt - DateTime.UtcNow).TotalMilliseconds);
            if (delay > 0)
                item["delay"] = delay;
            return delay <= 0;
        }

        private JObject Content(Asset asset, string format)
        {
            return new JObject { ["format"] = format, ["href"] = baseUrl + "/asset/" + asset.Id, ["size"] = asset.Bytes.Length, ["contentType"] = asset.ContentType };
        }

        private Asset NewAsset(Model model, string nameSpace, string parameterId, string contentType, byte[] bytes = null, long? length = null)
        {
            var asset = new Asset { Id = Guid.NewGuid().ToString(), ModelId = model.Id, Namespace = nameSpace, ParameterId = parameterId, ContentType = contentType, Bytes = bytes, Length = length };
            assets[asset.Id] = asset;
            return asset;
        }

        private JObject Definition(Asset asset)
        {
            return new JObject { ["id"] = asset.Id, ["href"] = baseUrl + "/upload/asset/" + asset.Id };
        }

        private Reply Upload(string kind, string id, Request request)
        {
            if (kind == "model" && models.TryGetValue(id, out var model) && model.Status == "not_uploaded")
            {
                model.File = request.Bytes;
                model.Status = "uploaded";
                return new Reply { Status = 201 };
            }
            if (kind == "asset" && assets.TryGetValue(id, out var asset) && asset.Bytes == null)
            {
                // the upload URL is good for the announced length only
                if (request.Bytes.Length != asset.Length)
                    return Error(400, "SdRequestError", $"Expected {asset.Length} bytes, got {request.Bytes.Length}");
                asset.Bytes = request.Bytes;
                return new Reply { Status = 201 };
            }
            return Error(404, "SdNotFoundError", "No upload expected here");
        }

        private static Reply Json(JObject json)
        {
            return Reply.Json(200, json);
        }

        private static Reply Bytes(byte[] bytes, string contentType)
        {
            return new Reply { Body = bytes, ContentType = contentType };
        }

        /// <summary>The geometry back end's error shape.</summary>
        private static Reply Error(int status, string error, string message)
        {
            return Reply.Json(status, new JObject { ["error"] = error, ["desc"] = message, ["message"] = message });
        }
    }
}
