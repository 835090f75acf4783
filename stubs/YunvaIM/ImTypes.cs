// Stand-in for the YunvaIM voice chat SDK's answer types and speech language enums (fields read only).
namespace YunvaIM
{
    public enum Yvimspeech_language { im_speech_zn = 1, im_speech_ct = 2, im_speech_en = 3 }
    public enum yvimspeech_outlanguage { im_speechout_simplified = 0, im_speechout_traditional = 1 }

    public class ImThirdLoginResp { public int result; public string msg = "", nickName = "", thirdUserId = ""; }
    // time: recorded length in ms; strfilepath: empty when nothing was recorded.
    public class ImRecordStopResp { public uint time; public string msg = "", strfilepath = ""; }
    public class ImUploadFileResp { public int result; public string msg = "", fileurl = "", fileid = ""; }
    public class ImDownLoadFileResp { public int result; public string msg = "", filename = "", fileid = ""; }
    public class ImRecordFinishPlayResp { public int result; public string describe = ""; }
    public class ImSpeechStopResp { public int result; public string msg = "", text = ""; }
}
