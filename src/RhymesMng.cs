/*
 * Fills a scrolling list with words from WordDb, chosen either by a leading letter or by a pattern
 * built from the collection screen's slots, and sorted by reading.
 */
#pragma warning disable 0219

using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class RhymesMng : MonoBehaviour {

    public string mode;
    public string letter;
    public int[] rhymes;
    public string rhyme;
    public Text rhymeObj;
    public RectTransform wordList;
    public RectTransform wordObj;
    public Text word;
    public Text read;
    public RectTransform ScrlVewSize;
    string[] question = { string.Empty, "？", "？？", "？？？", "？？？？", "？？？？？" };

    void Awake() {
        // The width grows with any target width beyond 640, e.g. 740 gives addWidth 100 and
        // sizeDelta.x -50, using integer division.
        int addWidth = CameraSetting.targetWidth - 640;
        ScrlVewSize.sizeDelta = new Vector2(-addWidth / 2, ScrlVewSize.sizeDelta.y);
    }

    /// <summary>
    /// init must run after mode and either letter or rhymes are set. In 頭文字 mode rhymes is null, so
    /// only letter is read.
    /// </summary>
    public void init() {
        if (mode == "母音") {
            // Each non-9 slot appends a letter and the digit value+1, with 5 mapping to the last
            // letter and digit 6; slots {0,2,9,9,9} give letter[0]+letter[2] and rhyme "13".
            for (int j = 0; j < rhymes.Length; j++) {
                if (rhymes[j] != 9) {
                    if (rhymes[j] == 5) {
                        letter += DataMng.letter[DataMng.letter.Length - 1];
                        rhyme += 6;
                    } else {
                        letter += DataMng.letter[rhymes[j]];
                        rhyme += rhymes[j] + 1;
                    }
                }
            }
        }
        rhymeObj.text = "<size=36><color=yellow>《" + letter + "》</color></size>";
        List<string> wordList = new List<string>();
        List<string> readList = new List<string>();
        string rhymeQuot = "\"" + rhyme + "\"";
        if (mode == "頭文字") {
            // Words of every length whose reading starts with the letter.
            for (int n = 2; n < 6; n++) {
                // Lengths 2 to 5 are scanned, each up to its stored count, matching readings by
                // ordinal comparison.
                for (int j = 0; j < PlayerPrefs.GetInt("setWordCnt" + n); j++) {
                    if (WordDb.chrAllList[n][2][j].StartsWith(letter, StringComparison.Ordinal)) {
                        wordList.Add(WordDb.chrAllList[n][1][j]);
                        readList.Add(WordDb.chrAllList[n][2][j]);
                    }
                }
            }
        } else {
            // The rhyme's digit count picks the word table and its stored count, e.g. "13" reads
            // chrAllList[2] and setWordCnt2; column 0 holds the pattern, column 1 the word and
            // column 2 the reading.
            for (int j = 0; j < PlayerPrefs.GetInt("setWordCnt" + rhyme.Length); j++) {
                if (WordDb.chrAllList[rhyme.Length][0][j] == rhyme) {
                    wordList.Add(WordDb.chrAllList[rhyme.Length][1][j]);
                    readList.Add(WordDb.chrAllList[rhyme.Length][2][j]);
                }
            }
        }
        string[] words = wordList.ToArray();
        string[] read = readList.ToArray();
        // Sorts the readings and reorders the words in step, so the two arrays stay paired.
        Array.Sort(read, words);
        for (int j = 0; j < words.Length; j++) {
            // The texts are set before each clone of wordObj, and the clone is parented to the
            // list with its local layout kept.
            this.word.text = words[j];
            this.read.text = read[j];
            RectTransform wordInst = Instantiate(wordObj);
            wordInst.SetParent(this.wordList, false);
        }
    }

    public void Close() {
        if (PlayerPrefs.GetInt("setSoundFlag") == 0) {
            SoundMng.clickEffect.Play();
        }
        Destroy(gameObject);
    }
}
