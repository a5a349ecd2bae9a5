/*
 * Builds a grid of player cards for a parent UIHeroList. Set clears any previous cards, then
 * instantiates one card per party member when asked, then one per library player outside the
 * party. It lays them out twelve to a row under a content RectTransform and resizes that
 * transform's width to fit. Card clicks come back through OnPlayerCardEvent and are handed to the
 * parent. ShowSelectorsAll and ResetCards work on the list Set built, so Set must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace JALRODEX
{
    /// <summary>
    /// UIHeroListのプレイヤーカードのリスト
    /// </summary>
    public class UIHeroListPlayers : MonoBehaviour
    {
        #region [editor properties]
        /// <summary>
        /// Has no initializer, so it holds 0 and adds nothing to positions or width; the content
        /// width is 220 per column plus 100, e.g. five cards in one row give 1200.
        /// </summary>
        static readonly float HorzGap;
        [SerializeField] GameObject _playerCardPrefab;
        [SerializeField] RectTransform _contentTransform;
        #endregion

        #region [private properties]
        public Text _titleText;
        /// <summary>
        /// Filled by Set in placement order, so a card's index here equals the number g it was
        /// given in Set.
        /// </summary>
        List<UIPlayerCard> _cards;
        UIHeroList _parent;
        #endregion

        #region [public properties]
        public List<UIPlayerCard> Cards { get { return _cards; } }
        PlayerInfo _selectedPlayerInfo;
        #endregion

        #region UnityMethod
        void Start()
        {
            if (_titleText != null)
            {
                // Runs only when a title Text is assigned; the text comes from the string table by
                // id.
                _titleText.text = Tables.Instance.GetString(661);
            }

        }

        void OnEnable()
        {
            // Enabling and disabling both send the same HeroList notification.
            ListController.Instance.OnCheckDelegate(ListType.HeroList);
        }

        void OnDisable()
        {
            ListController.Instance.OnCheckDelegate(ListType.HeroList);
        }

        void OnDestroy()
        {
            // Destroys the card objects before the list and parent references are dropped.
            DestroyAllCards();

            _cards = null;
            _parent = null;
        }
        void DestroyAllCards()
        {
            if (_cards != null)
            {
                for (int i = 0; i < _cards.Count; i++)
                {
                    if (_cards[i] != null)
                    {
                        // DestroyImmediate removes each card at once, so when Set rebuilds in the
                        // same frame the old cards are already gone from the content.
                        Object.DestroyImmediate(_cards[i].gameObject);
                    }
                }
                _cards.Clear();
            }
        }
        #endregion

        #region [event]
        void OnPlayerCardEvent(object sender)
        {
            UIPlayerCard card = sender as UIPlayerCard;
            // A sender that is not a UIPlayerCard reaches the parent as null.
            _parent.OnClickPartyCard(card);
        }
        #endregion

        #region [method]
        /// <summary>
        /// Layout constants: cards per row, horizontal step per card, left margin for party cards,
        /// and vertical step between rows.
        /// </summary>
        static readonly int MaxRow = 12;
        static readonly float HorzWidth = 220f;
        static readonly float HorzFirstGap = 50f;
        static readonly float VertGap = 300f;
        /// <summary>
        /// With bAllCard false, only non-party players are shown. With bLockPlayerSet false,
        /// non-party players whose _serverStatus is 0 are skipped as well.
        /// </summary>
        public void Set(UIHeroList parent, bool bAllCard, bool bLockPlayerSet)
        {
            _parent = parent;

            //-----------------------
            // すでにあったらすべて消す
            //-----------------------
            if (_cards != null)
            {
                DestroyAllCards();
            }

            _cards = new List<UIPlayerCard>();
            if (_cards == null)
            {
                AppHelper.Quit("Failed: _cards = new List<UIPlayerCard>()");
                return;
            }

            int i;
            Vector3 pos =Vector3.zero;
            int x = 0;
            int y = 0;
            // g is the running card number, x is the column in the current row, and y counts rows
            // that have wrapped.
            int g = 0;
            //--------------------------
            // すべてのプレイヤーカードを設置
            //--------------------------
            if (bAllCard)
            {
                for (i = 0; i < Sharing.Party.Length; i++)
                {
                    // カード作成
                    GameObject go = Instantiate(_playerCardPrefab) as GameObject;
                    if (go == null)
                    {
                        AppHelper.Quit("Failed: go = Instantiate(" + _playerCardPrefab.name + ") as GameObject");
                        return;
                    }
                    // カードコンポーネント
                    UIPlayerCard card = go.GetComponent<UIPlayerCard>();
                    if (card == null)
                    {
                        AppHelper.Quit("Failed: card = go.GetComponent<UIPlayerCard>()");
                        return;
                    }

                    PlayerInfo info = Sharing.Party[i];
                    // Only a party card that starts a row gets the 50 margin. Example: the first
                    // card sits at x 50, the second at 270 and the third at 490.
                    if (x == 0)
                    {
                        pos.x += HorzFirstGap;
                    }
                    else
                    {
                        pos.x += HorzGap;
                    }
                    // カード初期化
                    card.Set(
                        info,
                        g++,
                        pos,
                        _contentTransform,
                        OnPlayerCardEvent
                        );
                    x++;
                    // After the twelfth card, pos.x resets to 0 and pos.y drops by 300, so row two
                    // starts at y -300.
                    if (x >= MaxRow)
                    {
                        pos.x = 0;
                        pos.y -= VertGap;
                        x = 0;
                        y++;
                    }
                    else
                    {
                        pos.x += HorzWidth;
                    }
                    _cards.Add(card);

                }
            }
            //--------------------------
            // ライブラリにいるパーティー外のプレイヤーカードを設置
            //--------------------------
            for (i = 0; i < Players.Count; i++)
            {
                // パーティーはすでに表示済みなので除外
                if (Sharing.IsParty(Players.Selfs[i].Definition.Index)) continue;

                // プレイヤーセットが使用中かもしれないので
                if ((!bLockPlayerSet) && (Players.Selfs[i]._serverStatus == 0)) continue;

                // カード作成
                GameObject go = Instantiate(_playerCardPrefab) as GameObject;
                if (go == null)
                {
                    AppHelper.Quit("Failed: go = Instantiate(" + _playerCardPrefab.name + ") as GameObject");
                    return;
                }
                // カードコンポーネント
                UIPlayerCard card = go.GetComponent<UIPlayerCard>();
                if(card == null)
                {
                    AppHelper.Quit("Failed: card = go.GetComponent<UIPlayerCard>()");
                    return;
                }

                // x, y and pos carry over from the party loop, so these cards continue the same
                // rows. A card that starts a row here gets no left margin and sits at x 0.
                PlayerInfo info = Players.GetSelf(i);
                pos.x += HorzGap;
                card.Set(
                    info,
                    g++,
                    pos,
                    _contentTransform,
                    OnPlayerCardEvent
                    );
                x++;
                if (x >= MaxRow)
                {
                    pos.x = 0;
                    pos.y -= VertGap;
                    x = 0;
                    y++;
                }
                else
                {
                    pos.x += HorzWidth;
                }
                _cards.Add(card);
            }

            // The width comes from the widest row (MaxRow once a row has wrapped, otherwise x),
            // plus a margin of 50 on each side. The height stays 0.
            _contentTransform.sizeDelta = new Vector2((HorzGap + HorzWidth) * (y > 0 ? MaxRow : x) + HorzFirstGap * 2, 0);

        }

        /// <summary>
        /// Throws if Set has not run, because _cards is then null.
        /// </summary>
        public void ShowSelectorsAll(bool bShown)
        {
            for (int i = 0; i < _cards.Count; i++)
            {
                _cards[i].ShowSelector(bShown);
            }
        }

        /// <summary>
        /// Finds the card showing each given player, compared with ==, and re-sets it with its list
        /// index. A null argument counts as already found.
        /// </summary>
        public void ResetCards(PlayerInfo player1, PlayerInfo player2)
        {
            for( int i = 0; i < _cards.Count; i++)
            {
                if( player1 != null)
                {
                    if(player1 == _cards[i].PlayerSelf)
                    {
                        _cards[i].Set(player1, i, OnPlayerCardEvent);
                        player1 =null;
                    }
                }

                if (player2 != null)
                {
                    if (player2 == _cards[i].PlayerSelf)
                    {
                        _cards[i].Set(player2, i, OnPlayerCardEvent);
                        player2 = null;
                    }
                }

                // Stops scanning once both players have been refreshed or were null.
                if (player1 == null && player2 == null)
                {
                    break;
                }
            }
        }
        #endregion
    }
}
