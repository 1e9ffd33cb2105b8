/*
 * Sends a JSON POST synchronously and parses the reply into a result object. Both steps report
 * failure as null instead of throwing, and both log exceptions. DecodeResult accepts the text that
 * JsonPostRequest returns, and a null from the first step passes straight through the second as
 * null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace taltanor.Util
{
    /// <summary>
    /// HTTP 请求
    /// </summary>
    public static class HttpResponse
    {
        /// <summary>
        /// 以JSON内容POST到地址，返回应答文本；失败时返回null
        /// </summary>
        public static string JsonPostRequest(string data, string url, Dictionary<string, string> headers = null, int timeout = 10000)
        {
            try
            {
                using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromMilliseconds(timeout) })
                {
                    // A null body is sent as an empty string, because StringContent rejects null.
                    var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(data ?? "", Encoding.UTF8, "application/json") };
                    if (headers != null)
                        foreach (var item in headers)
                            request.Headers.TryAddWithoutValidation(item.Key, item.Value);
                    // Send blocks the calling thread until the reply arrives or the timeout
                    // expires; a timeout throws and ends in the catch below.
                    var response = client.Send(request);
                    // A non-2xx status returns null without writing a log entry, unlike an
                    // exception.
                    if (!response.IsSuccessStatusCode) return null;
                    using (var reader = new System.IO.StreamReader(response.Content.ReadAsStream(), Encoding.UTF8))
                        return reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("请求失败：" + url, ex);
                return null;
            }
        }

        /// <summary>
        /// 解析应答，空或格式错误时返回null
        /// </summary>
        public static TyResultModel DecodeResult(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            try
            {
                return JsonConvert.DeserializeObject<TyResultModel>(text);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("应答格式错误：", ex);
                return null;
            }
        }
    }
}
