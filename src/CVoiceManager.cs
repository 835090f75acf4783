/*
 * Wraps the YunvaIM voice SDK for initialising, logging in, recording, uploading, speech
 * recognition and playback, and reports results to Lua by calling voice_mgr functions through
 * CLuaManager. It is a plain singleton, not a component. A recording runs from RecordStart, which
 * names the file after the current millisecond time, to RecordStop. If kept, the recording's
 * length is reported and the file is uploaded. A successful upload triggers speech recognition,
 * and its text goes to Lua together with the upload's URL and file id.
 */
using UnityEngine;
using LuaInterface;
using YunvaIM;

using Util = Yunva.Utils.Util;
using SLua;

[CustomLuaClass]
public class CVoiceManager
{
    private static CVoiceManager m_instance;

    private string pathVoice = Application.persistentDataPath + "/voice/";
    private string voiceFilePath = string.Empty;
    private string voiceKey = string.Empty;

    private long startRecordTime;

    private uint App_id = 0u;
    private bool isDebug = false;

    public static CVoiceManager getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new CVoiceManager();
        }
        return m_instance;
    }

    public void Init()
    {
        // A return value of 0 counts as success; both outcomes are written through LogError.
        int iInit = MonoSingleton<YunVaImSDK>.instance.YunVa_Init(0, App_id, pathVoice, isDebug);
        if (iInit == 0)
        {
            CLuaManager.getInstance().CallFunction("voice_mgr.OnInitSucc");
            DB.LogError("voice init succ");
        }
        else
        {
            DB.LogError("voice init fail");
        }
    }

    public void Login(string strNickname, string strServerID, string strToken)
    {
        // The doubled braces are escapes so that string.Format outputs literal JSON braces; the
        // values are JSON-encoded strings, quotes included. The token is used as the uid.
        string loginJsonFormat = "{{\"nickname\":{0},\"uid\":{1}}}";
        string loginJson = string.Format(loginJsonFormat, BestHTTP.JSON.Json.Encode(strNickname), BestHTTP.JSON.Json.Encode(strToken));
        // The address array holds the server id and the token.
        string[] address = new string[] { strServerID, strToken };
        MonoSingleton<YunVaImSDK>.instance.YunVaOnLogin(loginJson, strServerID, address, 1, LoginCb);
        DB.LogError("voice login");
    }

    private void LoginCb(object obj)
    {
        if (obj == null || !(obj is ImThirdLoginResp))
        {
            DB.LogError("ImThirdLogin Resp is NULL or TypeError");
            return;
        }

        ImThirdLoginResp tResp = (obj as ImThirdLoginResp);
        if (tResp.result == 0)
        {

            DB.LogError("voice login succ.");
            CLuaManager.getInstance().CallFunction("voice_mgr.OnLoginSucc", 0);
        }
        else
            DB.LogError("voice login fail : " + tResp.msg);

    }

    public void Logout()
    {
    }

    public void RecordStart()
    {
        ///开始时先获取当前时间，1970至今的毫秒差
        startRecordTime = Util.getMs();
        // The millisecond timestamp serves as the key, the file name and, later, the upload file
        // id.
        voiceKey = startRecordTime.ToString();
        voiceFilePath = string.Format("{0}/{1}.amr", pathVoice, voiceKey);
        MonoSingleton<YunVaImSDK>.instance.RecordStartRequest(voiceFilePath);
    }

    public void RecordStop(bool pBool)
    {
        // Key, path and start time are copied now because a new RecordStart may overwrite the
        // fields before the callback runs.
        string strKey = voiceKey;
        string strFilePath = voiceFilePath;
        long startTime = startRecordTime;
        MonoSingleton<YunVaImSDK>.instance.RecordStopRequest((ImRecordStopResp resp) => 
        {
            // With pBool false the stop request is still sent, but nothing is reported or
            // uploaded.
            if (!pBool)
                return;

            if (!string.IsNullOrEmpty(resp.strfilepath))
            {
                // The length is whole seconds, truncated. Example: 2700 ms gives 2.
                uint length = (uint)((Util.getMs() - startTime) / 1000);
                CLuaManager.getInstance().CallFunction("voice_mgr.OnRecordTimeLen", strKey, length);

                UploadFile(strFilePath, strKey);
            }
            else
            {
                DB.LogError(resp.msg);
            }
        });
    }

    private void UploadFile(string strFilePath, string strFileId)
    {
        MonoSingleton<YunVaImSDK>.instance.UploadFileRequest(strFilePath, strFileId, (ImUploadFileResp resp) =>
        {
            if (resp.result == 0)
            {
                /// 语音识别
                SpeechStart(strFilePath, resp.fileurl, resp.fileid);
            }
            else
            {
                DB.LogError("voice upload: " + resp.msg);
                // On failure Lua receives the URL and id carried in the failed response.
                CLuaManager.getInstance().CallFunction("voice_mgr.OnRecordAndUploadFail", resp.fileurl, resp.fileid);
            }
        });
    }

    private void DownloadFile(string strFilePath, string strFileId)
    {
        // Downloaded files are saved into the voice folder; only failures are logged.
        MonoSingleton<YunVaImSDK>.instance.DownLoadFileRequest(strFilePath, pathVoice, strFileId, (ImDownLoadFileResp resp) =>
        {
            if (resp.result != 0)
            {
                DB.LogError("voice download : " + resp.msg);
            }
        });
    }

    public void RecordStartPlay(string strFilePath)
    {
        MonoSingleton<YunVaImSDK>.instance.RecordStartPlayRequest(string.Empty, strFilePath, string.Empty, (ImRecordFinishPlayResp resp) =>
        {
            if (resp.result == 0)
            {
                CLuaManager.getInstance().CallFunction("voice_mgr.OnRecordPlaySucc", resp.describe);
            }
            else
            {
                CLuaManager.getInstance().CallFunction("voice_mgr.OnRecordPlayFail");
            }
        });
    }

    public void RecordStopPlay()
    {
        MonoSingleton<YunVaImSDK>.instance.RecordStopPlayRequest();
    }

    public void SpeechSet()
    {
        // Sets the recognition language and output script that later SpeechStart calls use.
        MonoSingleton<YunVaImSDK>.instance.SpeechSetLanguage(Yvimspeech_language.im_speech_zn, yvimspeech_outlanguage.im_speechout_simplified);
    }

    public void SpeechStart(string strFilePath, string url, string id)
    {
        MonoSingleton<YunVaImSDK>.instance.SpeechStartRequest(strFilePath, string.Empty, (ImSpeechStopResp resp) =>
        {
            if (resp.result == 0)
            {
                CLuaManager.getInstance().CallFunction("voice_mgr.OnRecordAndUploadSucc",url, id, resp.text);
            }
            else
            {
                // A failed recognition still reports through OnRecordAndUploadSucc, with the text
                // "fail", so Lua gets the uploaded URL and id either way.
                CLuaManager.getInstance().CallFunction("voice_mgr.OnRecordAndUploadSucc", url, id, "fail");
                DB.LogError("voice speech fail : " + resp.msg);
            }
        });
    }
}
