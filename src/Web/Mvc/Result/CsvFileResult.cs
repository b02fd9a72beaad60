/*
 * Turns a DataTable into a CSV download for a Web API action. ExecuteAsync writes a header line of
 * column names and then one line per row into a memory stream. It returns those bytes as a UTF-8
 * text/csv attachment named by FileDownloadName.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Data;
using System.IO;
using System.Web.Http;

namespace Jalnorel.UI.Framework.Web.Mvc.Result
{
    public sealed class CsvFileResult : IHttpActionResult
    {
        private readonly DataTable _dataTable;

        public string FileDownloadName { get; set; }

        public CsvFileResult(DataTable dataTable)
        {
            _dataTable = dataTable;
        }

        private void WriteDataTable(Stream stream)
        {
            // Encoding.UTF8 makes the writer emit a byte-order mark at the start of the stream,
            // ahead of the header.
            StreamWriter streamWriter = new StreamWriter(stream, Encoding.UTF8);
            WriteHeaderLine(streamWriter);
            streamWriter.WriteLine();

            WriteDataLines(streamWriter);
            // Flushing pushes buffered text into the stream before the caller copies its bytes.
            // The writer is not disposed, so the memory stream stays open for ToArray.
            streamWriter.Flush();
        }

        private void WriteHeaderLine(StreamWriter streamWriter)
        {
            foreach (DataColumn column in _dataTable.Columns)
            {
                WriteValue(streamWriter, column.ColumnName);
            }
        }

        private void WriteDataLines(StreamWriter streamWriter)
        {
            foreach (DataRow row in _dataTable.Rows)
            {
                foreach (DataColumn column in _dataTable.Columns)
                {
                    // A DBNull cell gives an empty string through ToString, so it is written as
                    // two quotes.
                    WriteValue(streamWriter, row[column.ColumnName].ToString());
                }

                streamWriter.WriteLine();
            }
        }

        /// <summary>
        /// Every value is quoted, with inner quotes doubled, and followed by a comma, including the
        /// last value of a line: 5"x is written as "5""x", for example.
        /// </summary>
        private static void WriteValue(StreamWriter writer, string value)
        {
            writer.Write("\"");
            writer.Write(value.Replace("\"", "\"\""));
            writer.Write("\",");
        }

        public Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
        {
            // The token is only checked before the task starts; once running, the CSV is written
            // in full.
            return Task.Run(() =>
            {
                HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.OK);
                byte[] bytes;
                using (MemoryStream stream = new MemoryStream())
                {
                    WriteDataTable(stream);
                    bytes = stream.ToArray();
                }
                response.Content = new ByteArrayContent(bytes);
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("text/csv")
                {
                    CharSet = Encoding.UTF8.WebName
                };
                response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                {
                    FileName = this.FileDownloadName
                };
                return response;
            }, cancellationToken);
        }
    }
}
