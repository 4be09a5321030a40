/*
 * Declares the callback types passed to WWWManager's request methods; each returns IEnumerator,
 * the form Unity runs as a coroutine, and receives one request's result.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using WelnoVioLib;
using Newtonsoft.Json;

public class WWWControllerDelegate
{


    #region Delegate
    public delegate IEnumerator GET_LEADER_BOARD(CLeaderBoardResult result);
    public delegate IEnumerator WWW_RESULT(bool bResult);
    public delegate IEnumerator MSG_RESULT(List<CMessage> messages);
    public delegate IEnumerator PLAYER_RESULT(CPlayerProfile player);
    public delegate IEnumerator GET_LUCKYDRAW_RESULT(CLuckyDrawResult result);
    public delegate IEnumerator STREAMDATA_RESULT(string szStreamData);
    #endregion
}
