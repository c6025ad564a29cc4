using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.SDK.Client
{
    /// <summary>
    /// This class holds Http headers which are either
    /// for the Request or for request Content
    /// </summary>
    public class HttpHeadersType
    {
        /// <summary>
        /// Keys are stored lower-cased, so names differing only in case share one entry and the
        /// last value written wins.
        /// </summary>
        private Dictionary<string, string> requestHeaders;
        private Dictionary<string, string> contentHeaders;


        public HttpHeadersType()
        {
            this.requestHeaders = new Dictionary<string, string>();
            this.contentHeaders = new Dictionary<string, string>();
        }

        /// <summary>
        /// Adds a name-value pair to the headers list
        /// The name of the header is case Insensitive
        /// </summary>
        /// <param name="name">Name of the header</param>
        /// <param name="value">Value of the header</param>
        /// <param name="type">Type of the the header</param>
        public void Add(string name, string value, HttpHeaderTypeEnum type)
        {
            // Any enum value other than Request or Content is silently ignored.
            switch (type)
            {
                case HttpHeaderTypeEnum.Request:
                    // A null name throws NullReferenceException from ToLowerInvariant.
                    this.requestHeaders[name.ToLowerInvariant()] = value;
                    break;
                case HttpHeaderTypeEnum.Content:
                    this.contentHeaders[name.ToLowerInvariant()] = value;
                    break;
            }
        }

        /// <summary>
        /// Appends header names and values from 
        /// another instance to this instance
        /// </summary>
        public void Add(HttpHeadersType other)
        {
            // Content headers are copied before request headers, and matching names in the other
            // instance overwrite this one's values.
            foreach(var h in other.ContentHeaders)
            {
                this.Add(h.Key, h.Value, HttpHeaderTypeEnum.Content);
            }
            foreach (var h in other.RequestHeaders)
            {
                this.Add(h.Key, h.Value, HttpHeaderTypeEnum.Request);
            }
        }

        /// <summary>
        /// Determines whether the headers contain
        /// the Authorization-Header 
        /// This is used to not overwrite the Authorization Header
        /// when it is set already
        /// </summary>
        public bool ContainsAuthorizationHeader()
        {
            // The key is lower-case because Add always lower-cases names, so any casing of
            // Authorization is detected.
            return this.requestHeaders.ContainsKey("authorization");
        }
        
        /// <summary>
        /// Select is deferred, so the sequence reads the dictionary only when enumerated and
        /// reflects any changes made before then.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> RequestHeaders
        {
            get
            {
                // better return a copy of the collection, so
                // consumers cannot modify the internal state of this class
                return this.requestHeaders.Select(x => new KeyValuePair<string, string>(x.Key, x.Value));
            }
        }
        public IEnumerable<KeyValuePair<string, string>> ContentHeaders
        {
            get
            {
                // better return a copy of the collection, so
                // consumers cannot modify the internal state of this class
                return this.contentHeaders.Select(x => new KeyValuePair<string, string>(x.Key, x.Value));
            }
        }
    }
}
