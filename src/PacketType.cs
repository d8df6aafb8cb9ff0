//--------------------------------------------------------/
/////////////////////// G A M E - play ////////////////////
//--------------------------------------------------------/

public class PacketType
{
    //--------------------------------------------------------/
    public enum TYPE
    {
        //로그인 체크
        VERSION_CHECK,
        /// <summary>
        /// No member has an explicit value, so each kind's number is its position: VERSION_CHECK is
        /// 0 and this one is 1. Inserting, removing or reordering any member renumbers every kind
        /// after it, and the client and server must then change together.
        /// </summary>
        USEREXISTS,
        GOOGLELOGIN,
        LOGIN,
        SERVER_CONFIG,
        CLIENTCHECK,
        REGISTER,
        REGISTER_GUEST,
        REG_PROFILE,

        //카드 조합
        CARD_MIX,

        //카드 강화
        CARD_ENCHANT,

        //패널 변경
        CHANGE_PANEL,

        //PvP
        PVP_FIGHTERS,
        /// <summary>
        /// The PvP kinds follow one another, so PVP_FIGHTERS through PVP_ENTER keep consecutive
        /// numbers only while nothing is added between them.
        /// </summary>
        PVP_START,
        PVP_PAYSTAR,
        PVP_SPARING_START,
        PVP_RESULT,
        PVP_RANKING,
        PVP_MY_RANKING,
        PVP_RECORD,
        PVP_ENTER,

        //유저 룰렛
        ROULETTE_ENTER,
        ROULETTE_START,

        //슈퍼보스
        SUPERBOSS_DETECT,
        /// <summary>
        /// SUPERBOSS_RESUlT is spelled as it stands; renaming it leaves its number unchanged but
        /// breaks every reference to the name.
        /// </summary>
        SUPERBOSS_BATTLE_END,
        SUPERBOSS_INFO,
        SUPERBOSS_JOIN,
        SUPERBOSS_RESUlT,

        //티어 올리기
        PAYMENT_TEAR,

        //버프 없애기
        DELETE_BUFFPANEL,

        //포션 사용하기
        USE_ITEM,

        //메일박스 리스트
        MAILBOX_LIST,

        //슈퍼보스 경고 메시지
        SUPERBOSS_NOTI_LIST,

        //슈퍼보스 경고 메시지 삭제
        DELETE_SUPERBOSS_NOTI_LIST,

        //메일박스 상세 메시지
        MAILBOX_CHECK_MSG,

        //메일박스 상품 받기
        MAILBOX_GET_ITEM,

        //메일박스 상품 삭제
        MAILBOX_DELETE_ITEM,

        //리더 선택
        SET_LEADER,

        //가챠 리스트
        GACHA_LIST,

        //가챠 이용
        GACHA_OPEN,

        //버프 초기화
        BUFF_RESET,

        //스탯 초기화
        STAT_RESET,

        //카드 치료하기  
        CARD_HEALING,

        //던전리스트
        DUNGEON_LIST,

        //던전입장시작
        DUNGEON_ENTER_FLOOR_PRE,

        //던전입장
        DUNGEON_ENTER_FLOOR,

        //던전클리어시작
        DUNGEON_CLEAR_FLOOR_PRE,

        //던전클리어
        DUNGEON_CLEAR_FLOOR,

        //던전리타이어
        DUNGEON_LEAVE,

        //던전이어하기
        DUNGEON_CONTINUE,

        //보스클리어
        BOSS_CLEAR,

        //퀘스트 시작 / 완료.
        QUEST_START,
        QUEST_CHECK,
        QUEST_LIST,
        QUEST_SUCCESS,

        //카드 스텟 분해
        CARD_STAT_DIVISION,

        //프렌드 리스트
        FRIEND_LIST,

        //프렌드 힐몬스터 리스트
        FRIEND_HEALLIST,

        //프렌드 찾기
        FIND_FRIEND,

        //프렌드 요청 및 수락.    
        FRIEND_ADD,
        FRIEND_DELETE,
        FRIEND_REQUEST_LIST,
        FRIEND_ACCEPT,
        FRIEND_REFUSE,

        //프렌드 힐 몬스터 요청.
        FRIEND_HEALING,

        //프렌드 카드 복사.
        FRIEND_CARD_COPY,

        //앨범 리스트
        ALBUM_LIST,
        ALBUM_SUCCESS,

        //카드 한장 팔기
        SELL_CARD,

        //게임 입장 체크
        CHECK_DUNGEON,

        //튜토리얼 클리어
        CLEAR_TUTORIAL,

        //이벤트 코드등록
        EVENT_REGISTER_CODE,

        //보유카드 확장 하기
        EXTEND_INVEN,

        //프렌드 카드 반납
        DELETE_FRIEND_CARD,

        //이벤트 리뷰
        CHECK_REVIEW,

        //이벤트 레벨업
        LEVELUP_EVENT,

        //계정 이관 체크.
        CHECK_DEVICE,

        //계정 이관.
        TRANSFER_ACCOUNT,
        /// <summary>
        /// TRANSFER_ACCOUNT2 is a separate kind with its own number, one higher than
        /// TRANSFER_ACCOUNT.
        /// </summary>
        TRANSFER_ACCOUNT2,

        //계정 이관 포기.
        WITHDRAW_ACCOUNT,

        /// <summary>
        /// New kinds go after this member. Appending here leaves every existing number unchanged.
        /// </summary>
        FINDPLATFORMUSER,
    };
    //--------------------------------------------------------/
}
