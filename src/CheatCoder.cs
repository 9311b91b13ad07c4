/*
 * Turns typed keys into cheat-code entry. Each frame CheckInput filters Input.inputString, appends
 * characters to the accepted prefix held in curString and hands the result to CheckString, which
 * asks assets.CodeChecker whether the text is bad, complete or still valid. The three outcomes go
 * to OnFail, OnSuccess or OnGoodLetter, which update the shared curString and ok state, redraw
 * both text meshes through drawString and play a clip pitched by the typed character. A completed
 * code is hashed and its actions are run by DoCheat.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class CheatCoder : MonoBehaviour {
    Dictionary<string, Action> _betterCheatSystem = new Dictionary<string, Action>();
    public string drawString {
        get {
            return _drawString;
        }
        set {
            shadowMesh.text = value;
            textMesh.text = value;
            _drawString = value;
        }
    }

    Color drawColor {
        get {
            return textMesh.color;
        }
        set {
            textMesh.color = value;
        }
    }
    string _drawString = string.Empty;
    public AudioClip goodLetterClip;
    public AudioClip badLetterClip;
    public AudioClip successClip;
    public TextMesh textMesh;
    public TextMesh shadowMesh;

    void Awake() {
        Reset();
    }

    void Update() {
        CheckInput();
    }

    void CheckInput() {
        string inStr = Input.inputString;
        if (string.IsNullOrEmpty(inStr))
            return;
        string tmpBuf = curString;

        // Letters are lowercased and digits and spaces are kept; any other character only plays
        // the bad sound and never reaches the buffer.
        foreach (char c in inStr) {
            char t = c;
            if (char.IsLetterOrDigit(t)) {
                if (char.IsLetter(t))
                    t = char.ToLower(t);
            } else if (t != ' ') {
                PlaySound(badLetterClip, t);
                continue;
            }
            tmpBuf += t;
            // A still-valid prefix ends processing for this frame, so later characters in the same
            // inputString are dropped; on fail or success the loop goes on.
            if (CheckString(tmpBuf)) {
                return;
            }
        }
    }
    bool CheckString(string txt) {
        if (assets.CodeChecker.IsRawInputBad(txt)) {
            OnFail(txt.Last());
            return false;
        }
        curString = txt;
        if (assets.CodeChecker.IsRawInputComplete(txt)) {
            OnSuccess(txt.Last());
            return false;
        }
        OnGoodLetter(txt.Last());
        return true;

    }
    void OnGoodLetter(char c) {
        if (!ok) {
            drawString = string.Empty + c;
            ok = true;
        }
        drawString = curString;
        drawColor = Color.green;
        PlaySound(goodLetterClip, c);
    }
    void OnSuccess(char c) {
        var txt = DoCheat(curString);
        drawString = txt;
        curString = string.Empty;
        ok = true;
        drawColor = Color.blue;
        PlaySound(successClip, c);
        Reset();
    }
    void OnFail(char c) {
        if (ok) {
            drawString = string.Empty;
            ok = false;
        }
        curString = string.Empty;
        drawString = drawString + c;
        // Keeps only the last 12 failed characters on screen, so a 13-character string loses its
        // first character.
        if (drawString.Length > 12) {
            drawString = drawString.Substring(drawString.Length - 12);
        }
        drawColor = Color.red;
        PlaySound(badLetterClip, c);
        Reset();
    }

    void Reset() {
    }

    float CharToPitch(char c) {
        // Pitch rises with the character code: 'a' (97) gives 0.75 + 51/64, about 1.55.
        return 0.75f + (c - 46) / 64f;
    }

    bool ok = false;
    string curString = string.Empty;
    void PlaySound(AudioClip clip) {
        PlaySound(clip, 1f);
    }

    void PlaySound(AudioClip clip, char c) {
        PlaySound(clip, CharToPitch(c));
    }

    void PlaySound(AudioClip clip, float pitch) {
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().pitch = pitch;
        GetComponent<AudioSource>().Play();
    }

    string DoCheat(string cheatCode) {
        string hashCode = assets.CodeChecker.GetHash(cheatCode);
        List<assets.CodeEngine.CodeAction> codes = assets.CodeChecker.TryGetCodeActions(hashCode);
        if (codes != null) {
            string curResult = null;
            foreach (assets.CodeEngine.CodeAction code in codes) {
                // The last action that returns a non-null string wins; a null result keeps the
                // earlier one.
                curResult =
                    (string)assets.CodeEngine.ExecuteCodeAction(code) ?? curResult;
            }
            if (curResult != null)
                //yay! we have a special response that should override the drawstring
                return curResult;
        } else {
            Debug.LogError("couldnt find " + hashCode);
        }
        // With no special response, the typed code itself is shown.
        return cheatCode;
    }
}
