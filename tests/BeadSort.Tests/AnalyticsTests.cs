/*
 * Checks that gameplay analytics reach two places, the local BMS stub server and the Umeng stub.
 * Each test takes a fresh UID so only its own requests count, drives the stage UI with Launch,
 * Click and Run, and then compares what each channel recorded. BmsEvents polls the server's
 * request list, checks each batch's form fields and timestamps, and flattens the d_data arrays
 * into act/wds pairs. UmengKeys rebuilds the first two segments of each act from an Umeng event's
 * id and its single attribute key, so the channels match once the last segment is dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BeadSortExample;
using Stubs.Android;
using Stubs.Bms;
using UBDA;
using UnityEngine;
using Xunit;

namespace BeadSort.Tests
{
    public class AnalyticsTests : GameTest
    {
        const string Page = "Canvas/UIRoot/StagePage(Clone)";

        /// <summary>
        /// xUnit builds a new instance per test, so every test sets a new UID and requests left
        /// over from earlier tests no longer match it.
        /// </summary>
        public AnalyticsTests() { NewUid(); }

        // 每次启动一个新 UID（open_id），只读本次发出的请求（上个测试的请求可能晚到）
        static void NewUid() { PlayerPrefs.SetString("UID_S", Guid.NewGuid().ToString("N")); }


        // 本机 BMS 服务器收到的事件 act -> wds，并核对每个请求的表单头和时间 t
        static List<KeyValuePair<string, string>> BmsEvents(int count)
        {
            List<BmsRequest> posted;
            // Polls every 10 ms until enough requests for this UID arrive or five seconds pass. A
            // timeout does not throw; the Assert.Equal below reports a shortfall, and it also
            // fails on surplus requests.
            for (var end = DateTime.UtcNow.AddSeconds(5); ; Thread.Sleep(10))
            {
                posted = BmsServer.Requests.Where(r => r.Field("open_id") == Game.data.UID.Value).ToList();
                if (posted.Count >= count || DateTime.UtcNow > end) break;
            }
            Assert.Equal(count, posted.Count);
            var acts = new List<KeyValuePair<string, string>>();
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (var r in posted)
            {
                Assert.Equal("POST /common/user_op/save_op_data", r.Method + " " + r.Path);
                Assert.Equal(SDKConst.BMS_APP_NAME, r.Field("app_name"));
                Assert.Equal(Application.version, r.Field("version"));
                foreach (var e in JsonDocument.Parse(r.Field("d_data")).RootElement.EnumerateArray())
                {
                    // t is in Unix seconds and must fall within the last minute, with one second
                    // of slack past the moment of checking.
                    Assert.InRange(e.GetProperty("t").GetInt64(), now - 60, now + 1);
                    acts.Add(new KeyValuePair<string, string>(e.GetProperty("act").GetString(), e.GetProperty("wds").GetString()));
                }
            }
            return acts;
        }

        // 友盟记录：事件名 + 唯一的键（值是 lv3c），写成 act 的前两段
        static List<string> UmengKeys()
        {
            // Single throws if an event has zero or several attributes, so every tracked event
            // must carry exactly one key.
            return Umeng.Analytics.Events.Select(e => e.Id + "_" + e.Attributes.Single().Key).ToList();
        }

        [Fact]
        public void A_played_stage_reaches_the_BMS_server_and_Umeng()
        {
            SetSave("curStage_I", 1);
            Launch();
            Click(Page + "/BtmBtns/SkipBtn");
            Run(3);
            Click(Page + "/OptionBtn");
            Click(Page + "/OptContent/RetryBtn");
            Run(1);
            FinishStage();
            Run(0.5f);

            string[] expected =
            {
                "stage_into_1", "button_skip_1", "rwVideoAd_call_RSkipStage", "tRvadCallSkip_top_top",
                "rwVideoAd_success_RSkipStage", "tRvadSuccSkip_top_top", "stage_into_2",
                "button_retry_2", "fsVideoAd_call_FRetryStage", "tFvadCallRetry_top_top", "stage_into_2", "stage_fin_2",
            };
            var keys = UmengKeys();
            // Umeng ids drop the last segment, so stage_into_1 becomes stage_into and
            // tRvadCallSkip_top_top becomes tRvadCallSkip_top; here the order must match exactly.
            Assert.Equal(expected.Select(a => a.Substring(0, a.LastIndexOf('_'))), keys);
            // The first stage_into event carries the stage number 1 as the value of its into key.
            Assert.Equal("1", Umeng.Analytics.Events[0].Attributes["into"]);
            Assert.True(Umeng.Analytics.Started);
            var bms = BmsEvents(expected.Length);
            // On the server side only the set of act names is compared, sorted ordinally, not the
            // order in which they were posted.
            Assert.Equal(expected.OrderBy(a => a, StringComparer.Ordinal), bms.Select(e => e.Key).OrderBy(a => a, StringComparer.Ordinal));
            Assert.Contains(new KeyValuePair<string, string>("stage_into_1", "关卡_进入_1"), bms);
            Assert.Contains(new KeyValuePair<string, string>("tRvadSuccSkip_top_top", "置顶_激励_成功_跳关_置顶"), bms);
            Assert.Empty(errors);
        }

        [Fact]
        public void A_batch_the_server_refuses_is_posted_again_up_to_five_times()
        {
            SetSave("curStage_I", 1);
            Launch(1);
            // 错误文字里的引号让 d_data 不是合法的 JSON 数组，服务器回非 0 的 code
            Sender.SendError("say \"hi\"");
            // Counts this UID's requests whose body contains the error text; each one is one
            // posting of the refused batch.
            Func<int> tries = () => BmsServer.Requests.Count(r => r.Field("open_id") == Game.data.UID.Value && r.Body.Contains("say"));
            for (var end = DateTime.UtcNow.AddSeconds(5); tries() < 5 && DateTime.UtcNow < end; ) Thread.Sleep(10);
            // The extra 200 ms gives a sixth posting, if one were sent, time to arrive, so the
            // test checks an exact count of five rather than at least five.
            Thread.Sleep(200);
            Assert.Equal(5, tries());
        }

        [Fact]
        public async Task Posts_read_a_gzip_reply_in_the_charset_of_its_content_type()
        {
            // 总是 gzip 压缩回复的服务器：三种 Post 都解压后按 Content-Type 的 charset 读
            const string reply = "{\"code\":0,\"msg\":\"好\"}";
            // Port 0 gets a free loopback port from the OS, which is released at once so
            // HttpListener can bind the same URL.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            // Serves exactly three requests, one for each Post variant below, and answers every
            // one gzip-compressed with a utf-8 charset.
            Task.Run(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    var c = server.GetContext();
                    var zipped = new MemoryStream();
                    // leaveOpen true keeps zipped readable after the GZipStream is disposed, and
                    // disposing it writes the gzip trailer.
                    using (var gz = new GZipStream(zipped, CompressionMode.Compress, true)) gz.Write(Encoding.UTF8.GetBytes(reply));
                    c.Response.ContentType = "application/json; charset=utf-8";
                    c.Response.AddHeader("Content-Encoding", "gzip");
                    c.Response.OutputStream.Write(zipped.ToArray());
                    c.Response.Close();
                }
            });
            // The reply holds non-ASCII text in msg, so it comes back equal only if each variant
            // both decompresses the body and decodes it as utf-8.
            Assert.Equal(reply, await HTTP.Post(url, "a=1"));
            Assert.Equal(reply, HTTP.PostSync(url, "a=1"));
            Assert.Equal(reply, await HTTP.PostSyncRq(url, "a=1"));
        }

        [Fact]
        public void Taps_match_by_owner_and_button_a_failed_video_is_no_success_and_fusion_prefixes_BS()
        {
            SetSave("curStage_I", 1);
            SetSave("starCount_I", 4);
            SetSave("FkbzCtrler.lvIndex_I", 2);
            Launch();
            // Makes the next rewarded video fail, so the skip produces call events but no success
            // events.
            UnionSdkUtils.NextVideo = VideoOutcome.Fail;
            Click(Page + "/BtmBtns/SkipBtn");
            Run(1);
            Assert.Contains("rwVideoAd_call", UmengKeys());
            Assert.DoesNotContain(UmengKeys(), k => k.Contains("Succ") || k.Contains("success"));
            // The success check is repeated on the server, waiting for as many requests as Umeng
            // recorded events.
            Assert.DoesNotContain(BmsEvents(UmengKeys().Count), e => e.Key.Contains("Succ") || e.Key.Contains("success"));

            // 第 5 颗星后询问特殊关，它的跳过按钮记为 skipSp
            FinishStage();
            Run(6);
            Click("Canvas/UIRoot/SpStageAskPanel(Clone)/Box/SkipBtn");
            Assert.Contains("button_skipSp", UmengKeys());

            // 融合模式：事件名带 "BS"
            ResetUbda();
            // Resets UBDA and the host and takes a new UID before starting FusionDemo; from here
            // the event lists must hold only fusion-mode events.
            Host.Setup(null);
            NewUid();
            Host.Start("FusionDemo");
            Run(0.1f);
            Click("Test/BeadBtn");
            Run(5);
            Assert.Equal(new[] { "BSstage_into" }, UmengKeys());
            // In fusion mode the stage index is 0, and BS prefixes both the act and the wds text.
            Assert.Equal(new[] { new KeyValuePair<string, string>("BSstage_into_0", "BS关卡_进入_0") }, BmsEvents(1));
            // Tgds 页面和结算面板上的按钮也记下
            Click("Canvas/UIRoot/TgdsStagePage(Clone)/OptionBtn");
            Click("Canvas/UIRoot/TgdsStagePage(Clone)/OptContent/RetryBtn");
            Run(3);
            FinishStage();
            Run(4);
            Click("Canvas/UIRoot/TgdsEndPanel(Clone)/NextBtn");
            Assert.Contains("BSbutton_retry", UmengKeys());
            Assert.Contains("BSbutton_next", UmengKeys());
            Assert.Empty(errors);
        }
    }
}
