-- The game's main Lua script: CLuaManager.InitLua("main") runs it when the game starts.

-- Answers of the voice service, called by CVoiceManager.
voice_mgr = {}

function voice_mgr.OnInitSucc()
    print("voice_mgr.OnInitSucc")
end

function voice_mgr.OnLoginSucc(result)
    print("voice_mgr.OnLoginSucc", result)
end

function voice_mgr.OnRecordTimeLen(key, length)
    print("voice_mgr.OnRecordTimeLen", key, length)
end

function voice_mgr.OnRecordAndUploadSucc(url, id, text)
    print("voice_mgr.OnRecordAndUploadSucc", url, id, text)
end

function voice_mgr.OnRecordAndUploadFail(url, id)
    print("voice_mgr.OnRecordAndUploadFail", url, id)
end

function voice_mgr.OnRecordPlaySucc(describe)
    print("voice_mgr.OnRecordPlaySucc", describe)
end

function voice_mgr.OnRecordPlayFail()
    print("voice_mgr.OnRecordPlayFail")
end

-- Called by the game's C# side.
function LoadingTextureInfo(path, num)
    print("LoadingTextureInfo", path, num)
end

function OnClickAvatar(uid)
    print("OnClickAvatar", uid)
end

function OnGameEvent(name, data, param)
    print("OnGameEvent", name, data, param)
end

print("main.lua ran")
