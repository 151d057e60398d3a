/*
 * Builds a ranking panel from a stretched background image, three header labels and a hidden
 * no-connection notice. When the active UI changes to Ranking_Main, it asks the web service
 * manager for either the overall ranking list or the user's highscores for the current level. Both
 * paths turn each entry into a rank, name and points triple and pass the result to FillTable,
 * which replaces any earlier rows with new text blocks. A ConnectionLost event from the HTTP
 * connection shows the notice.
 */
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.Components;
using Evolution.Common;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.Web;
using System.Linq;


namespace Evolution.IndianHunter.GUI.Controls
{
    /// <summary>
    /// Ranking header with rank, name and points columns plus a centered notice for a missing
    /// server connection, hidden at first.
    /// </summary>
    class RankingBox : Control
    {
        private enum Row
        {
            Rank,
            Nick,
            Points
        }



        /// <summary>
        /// Backs Overall; when true, the ranking screen requests the overall list whatever level
        /// was played.
        /// </summary>
        private bool _overall;

        // all columns have the same width
        float _RankWidth = 100f;
        float _NickWidth = 100f;
        float _PointWidth = 100f;
        /// <summary>
        /// Row height 40 plus margin 10 gives a pitch of 50 per entry row below the header at y 35.
        /// </summary>
        float _RowHeight = 40;
        float _RowMargin = 10f;


        // column X positions
        float _RankPositionX = 40;
        float _NickPositionX = 155f;
        /// <summary>
        /// Rank column spans 40 to 140, name 155 to 255, points starts at 355 leaving room after
        /// the name.
        /// </summary>
        float _PointPositionX =355f;

        GUIStyle _HeadStyle;
        GUIStyle _EntryStyle;

        /// <summary>
        /// Entry cells indexed [row, column], with columns rank, name and points; null until the
        /// first list arrives.
        /// </summary>
        IHTextBlock[,] table;
        IHTextBlock NoInternetText;
        public RankingBox(string name)
            : base(name)
        {
            // Header and entry rows use the same shared text style.
            _HeadStyle = IHData.Instance.RegularText_18;
            _EntryStyle = IHData.Instance.RegularText_18;

            // Subscribed for the control's lifetime; nothing here unsubscribes.
            StateManager.ActiveUIChanged += HandleActiveUIChanged;

            AddChild(new Image(null)
            {
                FitToParent = true,
                Texture = Resources.Load("UI/Lernbox") as Texture,
                TexturePath = "UI/Lernbox",
                TextureScaleMode = ScaleMode.StretchToFill
            });

            

            AddChild(new IHTextBlock(null) 
                { 

                    Style=_HeadStyle,
                    TextKey = "IH_RANKING_RANK",
                    Position = new Vector2(_RankPositionX, 35),
                    Size = new Vector2(_RankWidth, _RowHeight)
                });
            AddChild(new IHTextBlock(null) 
                { 

                    Style=_HeadStyle,
                    TextKey = "IH_RANKING_NAME",
                    Position = new Vector2(_NickPositionX, 35),
                    Size = new Vector2(_NickWidth, _RowHeight)
                });
            AddChild(new IHTextBlock(null)
                {

                    Style=_HeadStyle,
                    TextKey = "IH_RANKING_POINTS",
                    Position = new Vector2(_PointPositionX, 35),
                    Size = new Vector2(_NickWidth, _RowHeight)
                });

            AddChild(NoInternetText = new IHTextBlock(null)
            {
                Visible = false,
                Style = _HeadStyle,
                TextKey = "IH_MENU_SERVER_NO_CONNECTION",
                VAlign = VerticalAlignment.CENTER,
                HAlign = HorizontalAlignment.CENTER,
                Size = new Vector2(200, 200)
                
            });
            
        }


        /// <summary>
        /// Read only in HandleActiveUIChanged, so a change takes effect the next time the ranking
        /// screen opens.
        /// </summary>
        public bool Overall
        {
            get { return _overall; }
            set{
                _overall = value;
               
               
            }
        }

        /// <summary>
        /// On entering the ranking screen the list is asked for: the overall list (feathers), or
        /// the best runs of the level played last (the overall list before any level and on the
        /// map). A lost connection shows the notice.
        /// </summary>
        private void HandleActiveUIChanged(UIState oldActiveUi, UIState newActiveUi)
        {
            if (newActiveUi != UIState.Ranking_Main)
                return;
            // Reset on each entry, so a loss reported on an earlier visit does not stay on screen.
            NoInternetText.Visible = false;
            EvoHttpConnection connection = IHWebserviceManager.Instance.GetComponent<EvoHttpConnection>();
            // Removing before adding keeps one subscription however often the screen opens;
            // without it each visit would add another handler.
            connection.ConnectionLost -= HandleConnectionLost;
            connection.ConnectionLost += HandleConnectionLost;
            Level level = StateManager.LevelStates.Level;
            if (Overall || level == null || level == Level.Map)
            {
                // Each entry maps to rank, player name and feathers, in the column order FillTable
                // expects.
                IHWebserviceManager.Instance.GetRankingList(entries => FillTable(entries.Select(e => new object[] { e.Rank, e.PlayerName, e.feathers }).ToArray()));
            }
            else
            {
                // Same remove-then-add pattern; the handler stays subscribed after leaving the
                // screen, so a later delivery still refills the table.
                IHWebserviceManager.Instance.HighscoresRecieved -= HandleHighscoresRecieved;
                IHWebserviceManager.Instance.HighscoresRecieved += HandleHighscoresRecieved;
                IHWebserviceManager.Instance.GetHighscoreUser(level.LevelID, PointType.BestLevelPoints);
            }
        }

        private void HandleHighscoresRecieved(IHWebserviceManager.HighscoreUserData[] entries)
        {
            // The points column shows the entry's best level points.
            FillTable(entries.Select(e => new object[] { e.Rank, e.Name, e.LState.BestLevelPoints }).ToArray());
        }

        private void HandleConnectionLost()
        {
            NoInternetText.Visible = true;
        }

        /// <summary>One row of rank, name and points per entry below the header.</summary>
        private void FillTable(object[][] rows)
        {
            // Old cells are removed so a refill replaces rows instead of stacking them; on the
            // first call the table is still null and nothing is removed.
            if (table != null)
                foreach (IHTextBlock cell in table)
                    RemoveChild(cell);
            // An empty array gives a table with no rows, leaving only the header. Each row needs
            // at least three values, and a null value makes ToString throw.
            table = new IHTextBlock[rows.Length, 3];
            float[] x = { _RankPositionX, _NickPositionX, _PointPositionX };
            float[] width = { _RankWidth, _NickWidth, _PointWidth };
            // Row i is placed at y = 35 + (i + 1) * 50, e.g. the first entry at 85 and the second
            // at 135, just below the header.
            for (int i = 0; i < rows.Length; i++)
                for (int j = 0; j < 3; j++)
                    AddChild(table[i, j] = new IHTextBlock(null)
                    {
                        Style = _EntryStyle,
                        Text = rows[i][j].ToString(),
                        Position = new Vector2(x[j], 35 + (i + 1) * (_RowHeight + _RowMargin)),
                        Size = new Vector2(width[j], _RowHeight)
                    });
        }
        
    }
}
