// Stand-in for the measurement application's REST client runtime (IMOpenAPI): the error type of a
// failed call, the JSON converter that picks a model class from its discriminator property, and the
// HTTP client that the add-in's InspectorUserData reads the REST server through.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IMOpenAPI
{
    /// <summary>A REST call that answered with a status other than success.</summary>
    public class RestException : Exception
    {
        public RestException(HttpStatusCode statusCode, string content)
            : base("The server answered " + (int)statusCode + " " + statusCode + ": " + content)
        {
            StatusCode = statusCode;
            Content = content;
        }

        public HttpStatusCode StatusCode { get; }

        public string Content { get; }
    }

    /// <summary>
    /// Reads an object as the class that its discriminator property names, looked up in the namespace
    /// given and the assembly of the base type; writes as usual.
    /// </summary>
    public class DiscriminatorConverter : JsonConverter
    {
        private readonly Type baseType;
        private readonly string discriminator;
        private readonly string typeNamespace;

        public DiscriminatorConverter(Type baseType, string discriminatorProperty, string typeNamespace)
        {
            this.baseType = baseType;
            this.discriminator = discriminatorProperty;
            this.typeNamespace = typeNamespace;
        }

        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => baseType.IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            JObject json = JObject.Load(reader);
            Type type = objectType;
            string name = (string)json[discriminator];
            if (!string.IsNullOrEmpty(name))
            {
                Type named = baseType.Assembly.GetType(typeNamespace + "." + name);
                if (named != null && objectType.IsAssignableFrom(named))
                    type = named;
            }
            object result = Activator.CreateInstance(type);
            using (JsonReader objectReader = json.CreateReader())
                serializer.Populate(objectReader, result);
            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>An HTTP client for GET requests relative to a base address.</summary>
    public class Client
    {
        private static readonly HttpClient http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public Uri BaseAddress { get; set; }

        public TimeSpan TimeOut { get; set; } = TimeSpan.FromSeconds(100);

        /// <summary>Returns the body of a successful answer; throws RestException for any other.</summary>
        public async Task<byte[]> GetAsync(string relativeUri, CancellationToken cancel = default(CancellationToken))
        {
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancel))
            {
                timeout.CancelAfter(TimeOut);
                using (HttpResponseMessage response = await http.GetAsync(new Uri(BaseAddress, relativeUri), timeout.Token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        throw new RestException(response.StatusCode, System.Text.Encoding.UTF8.GetString(body));
                    return body;
                }
            }
        }

        /// <summary>Reads a successful JSON answer as T.</summary>
        public async Task<T> GetAsync<T>(string relativeUri, CancellationToken cancel = default(CancellationToken))
        {
            byte[] body = await GetAsync(relativeUri, cancel).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(System.Text.Encoding.UTF8.GetString(body));
        }
    }
}
