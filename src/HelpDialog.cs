/*
 * Builds the scrollable paytable help from a slot config. Each layout entry becomes a separator or
 * a sprite-and-text row placed under Content, stacked downward from y 70, and the scroll length is
 * set from the final y. Text rows show the entry's own text, while symbol rows list that symbol's
 * payouts from GenerateSymbolText. A sprite can come from one cell of a vertical strip, which is
 * clipped, recentred and scaled to a fixed size. The Play button only raises OnPlayClicked.
 */
using System;
using Engine;
using UnityEngine;

public class HelpDialog : MonoBehaviour
{
    public LoadingPanelEntry LoadingPanelEntryPrefab;
    public GameObject LoadingPanelSeperatorPrefab;
    public event Action OnPlayClicked;
    public GameObject Content;
    public tk2dUIScrollableArea Scroll;

    public tk2dUIItem PlayButton;

    // Use this for initialization
    void Start()
    {
        PlayButton.OnClick += PlayButton_OnClick;
    }

    void PlayButton_OnClick()
    {
        if(OnPlayClicked != null)
        {
            OnPlayClicked();
        }
    }

    public void BuildDialog(SlotConfig config, tk2dSpriteCollectionData spriteSource)
    {
        // A null layout adds nothing and leaves the scroll length unchanged; entry types other
        // than the three cases are skipped without moving y.
        if(config.PaytableLayout != null)
        {
            float y = 70;
            foreach(PaytableEntry entry in config.PaytableLayout)
            {

                // Defaults for an image without a colon: the whole sprite is shown as a single
                // cell.
                float clipHeight = 1;
                float clipY = 0;
                int row = 1;
                int column = 1;
                switch(entry.Type)
                {
                    case "Seperator":
                        // A separator takes 10 above and 10 below its position, 20 in all.
                        y-= 10;
                        GameObject seperator = Instantiate(LoadingPanelSeperatorPrefab) as GameObject;
                        seperator.transform.parent = Content.transform;
                        seperator.transform.localPosition = new Vector3(127, y, -5);
                        y-= 10;
                        break;
                    case "Text":
                        LoadingPanelEntry textEntry = Instantiate(LoadingPanelEntryPrefab) as LoadingPanelEntry;
                        textEntry.Text.text = entry.Text;
                        textEntry.Text.Commit();
                        string spriteStr = entry.Image;
                        // "name:row:column" picks one cell from a vertical strip of column cells.
                        // E.g. "sym:2:4": clipHeight 0.25, clipY 1 - 0.5 = 0.5, so the clip shows the
                        // band from 0.5 to 0.75.
                        if(entry.Image.Contains(":"))
                        {
                            string[] sprite = entry.Image.Split(':');
                            spriteStr = sprite[0];
                            row = Convert.ToInt32(sprite[1]);
                            column = Convert.ToInt32(sprite[2]);
                            clipHeight = 1.0f/column;
                            clipY = 1-clipHeight*row;
                            textEntry.Sprite.SetSprite(spriteSource, spriteStr);
                            // Moves the sprite down half its height, then up by row - 0.5 cells.
                            // For example, height 100, row 2 and column 4 give -50 + 25 × 1.5 =
                            // -12.5.
                            textEntry.Sprite.transform.localPosition = new Vector3(textEntry.Sprite.transform.localPosition.x, textEntry.Sprite.transform.localPosition.y - (textEntry.Sprite.GetBounds().size.y/2) +(textEntry.Sprite.GetBounds().size.y/column)*(row-.5f), textEntry.Sprite.transform.localPosition.z);
                        }
                        else
                        {
                            textEntry.Sprite.SetSprite(spriteSource, spriteStr);
                        }
                        textEntry.Sprite.ClipRect = new Rect(0,clipY,1,clipHeight);
                        // Scales the larger of the width and the clipped height to 7.5000005. For
                        // example, width 10 and full height 25 give 7.5000005 / 25, about 0.3.
                        float scaleText = 7.5000005f/textEntry.Sprite.GetBounds().size.x;
                        if(textEntry.Sprite.GetBounds().size.y*clipHeight > textEntry.Sprite.GetBounds().size.x)
                        {
                            scaleText = 7.5000005f/(textEntry.Sprite.GetBounds().size.y*clipHeight);
                        } 
                        textEntry.Sprite.scale = new Vector3(scaleText, scaleText, scaleText);
                        textEntry.transform.parent = Content.transform;
                        textEntry.transform.localPosition = new Vector3(133, y, -5);
                        // Each row moves y down 70. For example, two rows and a separator take y
                        // from 70 to -90, which gives a scroll length of 160.
                        y -= 70;
                        break;
                    // Parses, clips and scales the image exactly as the Text case does; only the
                    // row's text differs.
                    case "Symbol":
                        LoadingPanelEntry symbolEntry = Instantiate(LoadingPanelEntryPrefab) as LoadingPanelEntry;
                        symbolEntry.Text.text = GenerateSymbolText(entry.Symbol, config);
                        symbolEntry.Text.Commit();
                        string spriteSymStr = entry.Image;
                        if(entry.Image.Contains(":"))
                        {
                            string[] sprite = entry.Image.Split(':');
                            spriteSymStr = sprite[0];
                            row = Convert.ToInt32(sprite[1]);
                            column = Convert.ToInt32(sprite[2]);
                            clipHeight = 1.0f/column;
                            clipY = 1-clipHeight*row;
                            symbolEntry.Sprite.SetSprite(spriteSource, spriteSymStr);
                            symbolEntry.Sprite.transform.localPosition = new Vector3(symbolEntry.Sprite.transform.localPosition.x, symbolEntry.Sprite.transform.localPosition.y - (symbolEntry.Sprite.GetBounds().size.y/2) +(symbolEntry.Sprite.GetBounds().size.y/column)*(row-.5f), symbolEntry.Sprite.transform.localPosition.z);
                        }
                        else
                        {
                            symbolEntry.Sprite.SetSprite(spriteSource, spriteSymStr);
                        }
                        symbolEntry.Sprite.ClipRect = new Rect(0,clipY,1,clipHeight);
                        float scaleSym = 7.5000005f/symbolEntry.Sprite.GetBounds().size.x;
                        if(symbolEntry.Sprite.GetBounds().size.y*clipHeight > symbolEntry.Sprite.GetBounds().size.x)
                        {
                            scaleSym = 7.5000005f/(symbolEntry.Sprite.GetBounds().size.y*clipHeight);
                        } 
                        symbolEntry.Sprite.scale = new Vector3(scaleSym, scaleSym, scaleSym);
                        symbolEntry.transform.parent = Content.transform;
                        symbolEntry.transform.localPosition = new Vector3(133, y, -5);
                        y -= 70;
                        break;
                }
            }

            // The scroll length is the height laid out: 70 per row and 20 per separator.
            Scroll.ContentLength = 70 - y;
        }
    }

    /// <summary>
    /// Lists one line per payout whose Symbol is == the given one, in slot.Payouts order, as the
    /// count, "x = " and Amount × 10 credit-formatted. For example, Count 3 and Amount 5 give "3x =
    /// " followed by the format of 50. A null symbol or no match gives an empty string.
    /// </summary>
    public string GenerateSymbolText(Symbol symbol, SlotConfig slot)
    {
        if(symbol == null)
        {
            return string.Empty;
        }
        
        string text = string.Empty;
        int printed = 0;
        foreach(Payout payout in slot.Payouts)
        {
            if(payout.Symbol == symbol)
            {
                // The newline goes before every line after the first, so the text has no trailing
                // break.
                if(printed > 0)
                {
                    text += "\n";
                }
                text += payout.Count + "x = " + Util.CreditFormat(payout.Amount * 10);
                printed++;
            }
        }

        return text;
    }

}
