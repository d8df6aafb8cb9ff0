/*
 * Fills one buff panel item with text labels for its buffs, taken either from a dungeon reward
 * panel or from the user's own panel data. GenerateBuffPanel is the entry point for user panels.
 * Objects whose name contains BL count as blank and have their visuals hidden. For the rest,
 * SetBuffLabel writes the labels, sets the new-panel marker and calls BattlePanelSetting to mark
 * which decks use the panel. NoneGenerateBuffPanel only writes labels from reward data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CBuffPanelInven : MonoBehaviour
{
    private readonly string[] BUFF_TYPE = { "HP", "ATK", "DEF", "DEX", "CON", "CRI", "SKILL" };

	public UISprite CardDeckBg;
    public UILabel[] uiLabels;

	public UISprite NewPanel;

    public UISprite UsePanelBG;
    public UISprite[] UsePanel = new UISprite[3];

	/// <summary>
	/// Reused to build sprite names without allocating a new builder on each call.
	/// </summary>
	StringBuilder builder = new StringBuilder(50);
    
    /// <summary>
    /// Shared by every instance; only the first blank panel to reach IsBlankObject after a reset
    /// has its collider resized, and later blank panels have their colliders disabled.
    /// </summary>
    static BoxCollider boxCol = null;

    void Start()
	{
        // Each Start clears the shared reference, so the next blank panel that runs IsBlankObject
        // resizes its own collider.
        boxCol = null;
	}

    public void NoneGenerateBuffPanel( int idx )
    {
        NoneBuffLabel( idx );
    }

    public void NoneBuffLabel( int key )
    {

        // Label i shows buff slot i, so uiLabels needs an entry for each slot; labels for slots
        // holding 0 keep their current text.
        for ( int i=0; i<CDungeonProcessData.Instance.DungeonRewardPanel[key].panelData.listPanelBuff.Count; ++i )
        {
            int buffIndx = CDungeonProcessData.Instance.DungeonRewardPanel[ key ].panelData.listPanelBuff[ i ];
            if ( buffIndx == 0 )
                continue;

            ChangeEffectLabel( buffIndx, uiLabels[ i ] );
        }
    }

    public void GenerateBuffPanel()
    {
        if ( NewPanel != null )
        {
            NewPanel.enabled = false;
        }

        if ( IsBlankObject() )
            return;

        SetBuffLabel();
    }

    void SetBuffLabel()
    {
        // The panel's index in aryBuffPanelData comes from its GameObject name.
        int panelIdx = CUtil.GetCardUniqueID( name );
			
        for ( int i=0; i<CUserData.Instance.aryBuffPanelData[panelIdx].listPanelBuff.Count; ++i )
        {
            int buffIndx = CUserData.Instance.aryBuffPanelData[ panelIdx ].listPanelBuff[ i ];
            if ( buffIndx == 0 )
                continue;

            ChangeEffectLabel( buffIndx, uiLabels[ i ] );
        }

        // The new-panel marker shows only for non-blank panels whose parent is named Items, and
        // only if the data flags the panel as new.
        if ( NewPanel != null )
        {
            if ( transform.name.Contains( "BL" ) )
            {
                NewPanel.enabled = false;
            }
            else if ( !transform.parent.name.Equals( "Items" ) )
            {
                NewPanel.enabled = false;
            }
            else
            {
                NewPanel.enabled = CUserData.Instance.aryBuffPanelData[ panelIdx ].IsNewPanel;
            }
        }

        BattlePanelSetting( panelIdx );
    }

    /// <summary>
    /// Uses the same format as the combat panel labels, but with a line break between stat name and
    /// value; Effect_value is truncated to int, so a flat 3.5 reads +3.0.
    /// </summary>
    void ChangeEffectLabel( int buffIndex, UILabel buffLabel )
    {
        int effectType              = CTables.buffTables[buffIndex].Effect_type;
        int effectVal               = (int)CTables.buffTables[buffIndex].Effect_value;
        bool isRate                 = CTables.buffTables[buffIndex].Effect_value_type > 0 ? true : false;
        string buffString           = string.Empty;

        if ( isRate )
            buffString = string.Format( "{0}{1}\n+{2}%", CGlobalvariable.buffLabelColors[effectType], BUFF_TYPE[effectType], effectVal );
        else
            buffString = string.Format( "{0}{1}\n+{2:F1}", CGlobalvariable.buffLabelColors[effectType], BUFF_TYPE[effectType], effectVal );

        buffLabel.text = buffString;
    }

    /// <summary>
    /// Returns true for objects whose name contains BL, after hiding their labels, use markers and
    /// deck background.
    /// </summary>
    bool IsBlankObject()
    {
        if ( name.Contains( "BL" ) )
        {
            for ( int i = 0; i < uiLabels.Length; ++i )
            {
                uiLabels[i].gameObject.active       = false;
				UsePanelBG.enabled                  = false;

                for ( int j = 0; j < UsePanel.Length; ++j )
                {
                    if ( UsePanel[j] != null )
                        UsePanel[j].enabled = false;
                }
            }
			
			CardDeckBg.enabled = false;
            if ( boxCol == null )
            {
                boxCol          = GetComponent<BoxCollider>();
                // A centre x of 49900 with a width of 100000 makes the collider span local x from
                // -100 to 99900; it is 600 tall and flat in z.
                boxCol.center   = new Vector3( 49900.0f, 0.0f, 50.0f );
                boxCol.size     = new Vector3( 100000.0f, 600.0f, 0.0f );
            }
            else
            {
                // Blank panels after the first turn off every collider on themselves and on their
                // children.
                Collider[] cols = GetComponentsInChildren<Collider>();
                for ( int i = 0; i < cols.Length; ++i )
                {
                    cols[i].enabled = false;
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Marks which decks use the panel buffKey. Each deck i whose current panel index equals
    /// buffKey enables the background and all three markers, and UsePanel[i] gets the sprite
    /// card_use_(i+1)_on; decks that do not match get _off. For example, a match at deck index 1
    /// gives card_use_2_on.
    /// </summary>
    public void BattlePanelSetting( int buffKey )
    {
        if ( UsePanelBG != null )
        {
            UsePanelBG.enabled = false;

            for ( int i = 0; i < UsePanel.Length; ++i )
            {
                if ( UsePanel[i] != null )
                    UsePanel[i].enabled = false;
            }

            if ( transform.parent.name.Equals( "Items" ) )
            {
                // UsePanel is indexed by deck index, so it needs a non-null entry for each deck in
                // aryPanelData.
                for ( int i=0; i<CUserData.Instance.aryPanelData.Count; ++i )
                {
                    for ( int j=0; j<9; ++j )
                    {
                        int curPanelIdx = CUserData.Instance.GetCurPanelBuffIdx( i );
                        if ( curPanelIdx == buffKey )
                        {
                            if ( !UsePanelBG.enabled )
                                UsePanelBG.enabled = true;

                            if ( UsePanel[0] != null && UsePanel[1] != null && UsePanel[2] != null )
                            {
                                UsePanel[2].enabled = UsePanel[1].enabled =  UsePanel[0].enabled = true;

                            }
                            
                            builder.Remove( 0, builder.Length );
                            builder.Append( "card_use_" );
                            builder.Append( i + 1 );
                            builder.Append( "_on" );
                            UsePanel[i].spriteName = builder.ToString();
                            break;
                        }

                        builder.Remove( 0, builder.Length );
                        builder.Append( "card_use_" );
                        builder.Append( i + 1 );
                        builder.Append( "_off" );
                        UsePanel[i].spriteName = builder.ToString();
                    }
                }
            }
            else
            {
                // Outside the Items list all use markers stay hidden.
                UsePanelBG.enabled = false;
                for ( int i = 0; i < UsePanel.Length; ++i )
                {
                    if ( UsePanel[i] != null )
                        UsePanel[i].enabled = false;
                }
            }
        }
    }
}
