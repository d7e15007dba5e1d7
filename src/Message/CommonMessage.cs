/*
 * Lists the keys for display text: Common_msg for strings shared by menus, ranking, dialogs and
 * sharing, and Game_msg for this game's own texts. No member has an explicit value, so each key's
 * number is its position counted from zero, and each enum ends with MAX_NUM as its count.
 */
using UnityEngine;
using Message;

namespace Message
{
    //共通文
    public enum Common_msg
    {
        GAMESTART,
        STAGECLEAR,
        RECOMMENDAPP,

        MENU,
        RETRY,
        STAGESELECT,
        TO_TITLE,
        TO_ROBBY,

        RANKING_RANK,
        RANKING_TOPRANK,
        RANKING_WEEKLY,

        BUTTONRANKING_REQ_TEXT,

        UI_RANKPOINT,

        RANKING_USER_NAME_ERROR_TITLE,
        RANKING_USER_NAME_ERROR_MESSAGE,
        RANKING_USER_NAME_ERROR_BUTTONCAPTION,

        RANKING_NETWORK_ERROR_TITLE,
        RANKING_NETWORK_ERROR_MESSAGE,

        /// <summary>
        /// Keys on one line still number in order. Inserting a key anywhere shifts every later
        /// value, and anything stored or indexed by that number.
        /// </summary>
        RANKING,BEST_SCORE,RANK,PEOPLE,NAME,BUTTON_OK,BUTTON_CANCEL,

        REGISTER_RANKING_CAPTION,
        REGISTER_RANKING_INPUT_NAME,
        REGISTER_RANKING_DESCRIPTION_1,
        REGISTER_RANKING_DESCRIPTION_2,
        ALERT_RANKING_NAME,

        REGISTER_RANKING_INPUT_NAME_LANDSCAPE,
        REGISTER_RANKING_DESCRIPTION_1_LANDSCAPE,
        ALERT_RANKING_NAME_LANDSCAPE,
        RANKING_OUT_OF_RANK,

        WEBVIEW_BACK,
        PRIVACY_POLICY,

        LINE_FEED,

        ACHIEVEMENT_TITLE,
        ACHIEVEMENT_BUTTONCAPTION,
        ACHIEVEMENT_MESSAGE,
        ACHIEVEMENT_MESSAGE_IOS,

        GAMEOVER,        
        SOUND,
        HOWTO,
        SNS_BOAST,
        SNS_TWITTER,
        SNS_GOOGLE_PLUS,
        SNS_WHATS_APP,
        SNS_LINE,
        SNS_FACEBOOK,
        SNS_REWARD,

        STATUS,
        CLOSE,
        SETTING,

        TOTAL_PATA,
        BEST_PATA,
        RESULT,
        SE,
        BGM,

        /// <summary>
        /// Equals the number of keys above it, so it can size a text table.
        /// </summary>
        MAX_NUM,
    };
    //ゲーム内のテキスト
    public enum Game_msg
    {
        GAME_TITLE,
        SNS_HASH_TAG,

        //SNSでシェア
        ANDROID_URL,
        APPSTORE_URL,
        COMMON_SNS_MSG,
        RESULT_SNS_00_MSG,
        RESULT_SNS_01_MSG,
        RESULT_SNS_02_MSG,

        UNIT,

        //HINT DIALOG用メッセージ
        HINT_SHARE,
        HINT_INSTALL,
        HINT_REVIEW,
        REMIND,
        HELP_TEXT,
        MULTI_ITEM_GET,

        SNS_HONOR,

        /// <summary>
        /// The six tutorial steps are consecutive, so step n is TUTO_01 + (n - 1).
        /// </summary>
        TUTO_01,
        TUTO_02,
        TUTO_03,
        TUTO_04,
        TUTO_05,
        TUTO_06,


        HEXAGON,  //六角形

        PERCENT,

        ENDING,

        /// <summary>
        /// Equals the number of Game_msg keys above it, counting those under comments too.
        /// </summary>
        MAX_NUM,
    };
}
