/*
 * Holds a static table that maps string codes to Russian and English text. GetString returns the
 * first matching entry's Russian text when the system language is Russian and its English text
 * otherwise. When no entry matches, it returns the code itself.
 */
using UnityEngine;

public class LanguageController : MonoBehaviour {
    /// <summary>
    /// Each val array holds Russian at index 0 and English at index 1; GetString reads one of those
    /// two indexes, so every entry needs both.
    /// </summary>
    public static Trans[] translations = new[]{
        new Trans("unity_failed", new[]{"Не удалось загрузить видео. Проверьте соединение с интернетом", "Failed to load the video. Check internet connection"}),
		new Trans("line1", new[]{"1234567890","1234567890"}),
		new Trans("line2", new[]{"йцукенгшщзхъ","qwertyuiop"}),
        new Trans("line3", new[]{"фывапролджэё","asdfghjkl"}),
        new Trans("line4", new[]{"ячсмитьбю","zxcvbnm"}),
        new Trans("share", new[]{"Мой результат в PAD WARS: ", "My score in PAD WARS: "}),
        new Trans("app_name", new[]{" Стреляй клавишами! Пад-войны  ", " Shoot by keys! Pad wars "}),
        //leaderboard language menu
        new Trans("save_to_leaderboars", new[]{"Желаете сохранить свой рекорд?", "Do you want to save your record?"}),
        new Trans("yes", new[]{"Да", "Yes"}),
        new Trans("no", new[]{"Нет", "No"}),
            new Trans("saved", new[]{"Результат сохранен в таблицу лидеров", "Result saved to leaderboard"}),
    }; 

    public static string GetString(string s) {
        for(int i = 0; i < translations.Length; i++) {
            if(translations[i].code == s) {
                if(Application.systemLanguage == SystemLanguage.Russian) {
                    return translations[i].val[0];
                } else {
                    return translations[i].val[1];
                }
            }
        }
        // Unknown codes come back unchanged, for example GetString("missing") returns "missing".
        return s;
        }

    public class Trans {
        public string code;
        public string[] val;

        public Trans(string code, string[] val) {
            this.code = code;
            this.val = val;
        }
    }
}
