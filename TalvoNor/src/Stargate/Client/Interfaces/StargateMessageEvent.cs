/*
 * Carries events from the Stargate websocket client: an error with an optional message and
 * exception, a received message holding either a JSON object or a JSON array, and a disconnect
 * with a message. Error and disconnect events are constructed only inside the assembly, and the
 * message lookups return false instead of throwing when the object, array or named property is
 * absent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace ElviDex.SDK.Stargate.Client.Interfaces
{
    public class StargateErrorEvent
    {
        internal StargateErrorEvent(string msg, Exception ex)
        {
            Message = msg;
            Exception = ex;
        }

        internal StargateErrorEvent(Exception ex)
        {
            Message = ex.Message;
            Exception = ex;
        }

        internal StargateErrorEvent(string msg)
        {
            Message = msg;
        }

        public string Message { get; private set; }
        public Exception Exception { get; private set; }

        public override string ToString()
        {
            // Example: message "Connect failed" with an exception whose message is "timeout"
            // yields "Connect failed: " followed by the exception text, but a message equal to the
            // exception's own message is not repeated.
            if (Exception == null && Message == null)
                return base.ToString();
            else if (Exception == null)
                return Message;
            else if (Message != null && Message == Exception.Message)
                return Exception.ToString();
            else if (Message != null)
                return $"{Message}: {Exception}";
            return Exception.ToString();
        }
    }

    public class StargateMessageEvent
    {
        public JObject JsonObject { get; }
        public JArray JsonArray { get; }

        public StargateMessageEvent(JObject j_object)
        {
            JsonObject = j_object;
        }
        public StargateMessageEvent(JArray j_array)
        {
            JsonArray = j_array;
        }

        public bool TryGetPropertyValue<T>(string name, out T out_value) where T : class
        {
            // Returns true whenever the property exists, even when its value is not a T, and
            // out_value is then null.
            var prop = JsonObject?.Property(name);
            out_value = null;
            if(prop == null) return false;
            out_value = prop.Value as T;
            return true;
        }

        public bool TryGetPropertyValue(string name, out string out_value)
        {
            var prop = JsonObject?.Property(name);
            out_value = null;
            if (prop == null) return false;
            out_value = (string)prop.Value;
            return true;
        }

        public bool TryGetArrayAtIndexValue(int index, string name, out string out_value)
        {
            // Only a missing array or a missing name returns false; the index itself is passed
            // straight to the JArray indexer.
            var token = JsonArray?[index];
            out_value = null;
            if (token == null) return false;
            var prop = token[name];
            if (prop == null) return false;
            out_value = (string)prop;
            return true;
        }
            

        public override string ToString()
        {
            if (JsonObject != null)
                return JsonObject.ToString(Formatting.None);
            else if (JsonArray != null)
                return JsonArray.ToString(Formatting.None);
            return base.ToString();
        }
    }

    public class StargateDisconnectEvent
    {
        internal StargateDisconnectEvent(string msg)
        {
            Message = msg;
        }

        public string Message { get; set; }
    }
}
