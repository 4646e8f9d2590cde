/*
 * Static helpers for HTTP text requests with HttpWebRequest: GET and form-encoded POST, in async
 * and blocking forms. Each uses a 5000 ms timeout and gzip/deflate decompression and reads the
 * whole response body into a string. GET always decodes as UTF-8, while POST decodes with the
 * response's charset and falls back to UTF-8 when none is given. Failures such as timeouts or
 * error status codes surface as exceptions from the WebRequest calls.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
public static class HTTP {
    public static async Task<string> Get(string url) {
        var request = WebRequest.Create(url) as HttpWebRequest;
        request.Method = "GET";
        request.Timeout = 5000;
        // On a GET with no body, this header describes nothing sent; the response is decoded as
        // UTF-8 whatever the server declares.
        request.ContentType = "text/html;charset=UTF-8";
        request.AutomaticDecompression =
            DecompressionMethods.GZip | DecompressionMethods.Deflate;
        string result;
        using(var reader =
            new StreamReader(((await request.GetResponseAsync()) as HttpWebResponse).GetResponseStream(), Encoding.GetEncoding("UTF-8"))) {
            result = reader.ReadToEnd();

        }
        return result;
    }

    public static async Task<string> Post(string url, string postData) {
        var request = WebRequest.Create(url) as HttpWebRequest;
        request.KeepAlive = false;
        request.Timeout = 5000;
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        request.AutomaticDecompression =
            DecompressionMethods.GZip | DecompressionMethods.Deflate;
        // ContentLength must be the UTF-8 byte count, not the character count: "a=é" is 3
        // characters but 4 bytes.
        byte[] data = Encoding.UTF8.GetBytes(postData);
        request.ContentLength = data.Length;
        string result,encoding;
        // The whole body must be written and the stream closed before the response is requested.
        using(var writer = await request.GetRequestStreamAsync()) {
            writer.Write(data, 0, data.Length);
            writer.Close();
        }
        
        var response = (await request.GetResponseAsync()) as HttpWebResponse;
        

        // The charset comes from the Content-Type; a gzip or deflate body is unpacked first.
        encoding = response.CharacterSet;
        // A missing or empty charset falls back to UTF-8; an unrecognised name makes
        // Encoding.GetEncoding throw.
        if(encoding == null || encoding.Length < 1) {
            encoding = "UTF-8"; //默认编码  
        }
        using(var reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding))) {
            result = reader.ReadToEnd();
        }
        return result;
    }

    /// <summary>
    /// Blocking version of Get; it stalls the calling thread until the response arrives or the
    /// request times out.
    /// </summary>
    public static string GetSync(string url) {
        var request = WebRequest.Create(url) as HttpWebRequest;
        request.Method = "GET";
        request.Timeout = 5000;
        request.ContentType = "text/html;charset=UTF-8";
        request.AutomaticDecompression =
            DecompressionMethods.GZip | DecompressionMethods.Deflate;
        string result;
        using(var reader =
            new StreamReader((request.GetResponse() as HttpWebResponse).GetResponseStream(), Encoding.GetEncoding("UTF-8"))) {
            result = reader.ReadToEnd();
        }
        return result;
    }

    /// <summary>
    /// Blocking version of Post, with the same charset fallback.
    /// </summary>
    public static string PostSync(string url, string postData) {
        var request = WebRequest.Create(url) as HttpWebRequest;
        request.KeepAlive = false;
        request.Timeout = 5000;
        request.Method = "POST";

        request.ContentType = "application/x-www-form-urlencoded";
        request.AutomaticDecompression =
            DecompressionMethods.GZip | DecompressionMethods.Deflate;
        byte[] data = Encoding.UTF8.GetBytes(postData);
        request.ContentLength = data.Length;
        string result, encoding;
        using(var writer = request.GetRequestStream()) {
            writer.Write(data, 0, data.Length);
            writer.Close();
        }
        var response = request.GetResponse() as HttpWebResponse;
        encoding = response.CharacterSet;
        if(encoding == null || encoding.Length < 1) {
            encoding = "UTF-8"; //默认编码  
        }
        using(var reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding))) {
            result = reader.ReadToEnd();
        }
        return result;
    }


    /// <summary>
    /// The body is written through the blocking GetRequestStream, so the caller's thread waits
    /// until the body is sent; only the wait for the response is awaited.
    /// </summary>
    public static async Task<string> PostSyncRq(string url, string postData) {
        var request = WebRequest.Create(url) as HttpWebRequest;
        request.KeepAlive = false;
        request.Timeout = 5000;
        request.Method = "POST";

        request.ContentType = "application/x-www-form-urlencoded";
        request.AutomaticDecompression =
            DecompressionMethods.GZip | DecompressionMethods.Deflate;
        byte[] data = Encoding.UTF8.GetBytes(postData);
        request.ContentLength = data.Length;
        string result, encoding;
        using(var writer = request.GetRequestStream()) {
            writer.Write(data, 0, data.Length);
            writer.Close();
        }
        var response = await request.GetResponseAsync() as HttpWebResponse;
        encoding = response.CharacterSet;
        if(encoding == null || encoding.Length < 1) {
            encoding = "UTF-8"; //默认编码  
        }
        using(var reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding))) {
            result = reader.ReadToEnd();
        }
        return result;
    }
}
