// Stand-in for the YunvaIM voice chat SDK (its server cannot be had). Each request answers through its
// callback at once; see gaps.md for what each one does here.
using System;
using System.IO;
using System.Text.Json;
using Yunva.Utils;

namespace YunvaIM
{
    public class YunVaImSDK : MonoSingleton<YunVaImSDK>
    {
        public const int Fail = 1;
        private string m_voicePath, m_recordPath;
        private long m_recordStart;

        /// <summary>Keeps (and creates) the voice folder; 0 is success.</summary>
        public int YunVa_Init(uint context, uint appid, string path, bool isTest)
        {
            m_voicePath = path;
            if (!string.IsNullOrEmpty(path)) Directory.CreateDirectory(path);
            return 0;
        }

        /// <summary>Logs in as the "nickname" and "uid" of the JSON given.</summary>
        public void YunVaOnLogin(string tt, string gameServerID, string[] wildCard, int readStatus, Action<ImThirdLoginResp> response)
        {
            ImThirdLoginResp resp = new ImThirdLoginResp();
            try
            {
                JsonElement v, root = JsonDocument.Parse(tt).RootElement;
                if (root.TryGetProperty("nickname", out v)) resp.nickName = v.ToString();
                if (root.TryGetProperty("uid", out v)) resp.thirdUserId = v.ToString();
            }
            catch (JsonException e) { resp.result = Fail; resp.msg = e.Message; }
            response(resp);
        }

        /// <summary>No microphone: the file holds an AMR header, and the length in ms once stopped.</summary>
        public void RecordStartRequest(string filePath)
        {
            Write(filePath, "");
            m_recordPath = filePath;
            m_recordStart = Util.getMs();
        }

        /// <summary>The file gets its length; answers path and time (ms), or an empty path when not recording.</summary>
        public void RecordStopRequest(Action<ImRecordStopResp> response)
        {
            ImRecordStopResp resp = new ImRecordStopResp();
            if (m_recordPath == null) resp.msg = "not recording";
            else
            {
                resp.time = (uint)(Util.getMs() - m_recordStart);
                Write(m_recordPath, "duration_ms=" + resp.time + "\n");
                resp.strfilepath = m_recordPath;
                m_recordPath = null;
            }
            response(resp);
        }

        /// <summary>Copies the file to <voice folder>/uploaded/<fileId><ext>; answers its file:// url, or a failure when it cannot.</summary>
        public void UploadFileRequest(string filePath, string fileId, Action<ImUploadFileResp> response)
        {
            ImUploadFileResp resp = new ImUploadFileResp { fileid = fileId };
            string target = null;
            try { target = Copy(filePath, Path.Combine(m_voicePath ?? ".", "uploaded", fileId + Path.GetExtension(filePath))); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { resp.msg = e.Message; }
            if (target == null) { resp.result = Fail; if (resp.msg == "") resp.msg = "no such file: " + filePath; }
            else resp.fileurl = new Uri(target).AbsoluteUri;
            response(resp);
        }

        /// <summary>Copies the file at url (file:// URL or path) into the folder filePath.</summary>
        public void DownLoadFileRequest(string url, string filePath, string fileid, Action<ImDownLoadFileResp> response)
        {
            string source = ToLocalPath(url);
            string target = Copy(source, Path.Combine(filePath, Path.GetFileName(source ?? "")));
            ImDownLoadFileResp resp = new ImDownLoadFileResp { fileid = fileid, filename = target ?? "" };
            if (target == null) { resp.result = Fail; resp.msg = "no such file: " + url; }
            response(resp);
        }

        /// <summary>Plays filePath, else the file at url: success with describe = the local path.</summary>
        public int RecordStartPlayRequest(string filePath, string url, string ext, Action<ImRecordFinishPlayResp> response)
        {
            string local = string.IsNullOrEmpty(filePath) ? ToLocalPath(url) : filePath;
            int result = local != null && File.Exists(local) ? 0 : Fail;
            response(new ImRecordFinishPlayResp { result = result, describe = local ?? "" });
            return result;
        }

        public void RecordStopPlayRequest() { }

        public void SpeechSetLanguage(Yvimspeech_language language, yvimspeech_outlanguage outLanguage) { }

        /// <summary>Always fails: there is no speech recogniser.</summary>
        public void SpeechStartRequest(string filePath, string ext, Action<ImSpeechStopResp> response)
        {
            response(new ImSpeechStopResp { result = Fail, msg = "no speech recogniser" });
        }

        private static void Write(string path, string body)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, "#!AMR\n" + body);
        }

        private static string Copy(string source, string target)
        {
            if (string.IsNullOrEmpty(source) || !File.Exists(source)) return null;
            target = Path.GetFullPath(target);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(source, target, true);
            return target;
        }

        private static string ToLocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            return url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
        }
    }
}
