/*
 * MVC action result that writes Data as JSON with Json.NET rather than the framework's serializer.
 * Dates are written in ISO 8601 form, and output is compact unless Formatting is changed.
 * ContentType and ContentEncoding are applied to the response before anything is written.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Jalnorel.UI.Framework.Web.Mvc.Result
{
	public class JsonNetResult : ActionResult
    {
        public Encoding ContentEncoding { get; set; }
        public string ContentType { get; set; }
        public object Data { get; set; }
        public JsonSerializerSettings SerializerSettings { get; set; }
        public Formatting Formatting { get; set; }

        public JsonNetResult()
        {
            SerializerSettings = new JsonSerializerSettings();
            // Replaces Json.NET's default date handling with ISO 8601 strings, such as
            // 2000-01-31T12:00:00.
            SerializerSettings.Converters.Add(new IsoDateTimeConverter());
            Formatting = Formatting.None;
        }

        public JsonNetResult(object data) : this()
        {
            Data = data;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            if(context == null)
            {
                throw new ArgumentNullException("context");
            }

            HttpResponseBase response = context.HttpContext.Response;
            // An empty or null ContentType falls back to application/json.
            response.ContentType = !string.IsNullOrEmpty(ContentType) ? ContentType : "application/json";
            if(ContentEncoding != null)
            {
                response.ContentEncoding = ContentEncoding;
            }
            // With no data, the headers are still set but the body stays empty rather than holding
            // "null".
            if(Data == null)
            {
                return;
            }
            // Writes straight into the response's output writer, so nothing is buffered in a
            // string first.
            var writer = new JsonTextWriter(response.Output) { Formatting = Formatting };

            JsonSerializer serializer = JsonSerializer.Create(SerializerSettings);
            serializer.Serialize(writer, Data);
            // Flushes without closing the writer, so response.Output stays open for the rest of
            // the pipeline.
            writer.Flush();
        }
    }
}
