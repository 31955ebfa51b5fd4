/*
 * Picks one voiced line from designer-assigned clip arrays, based on the two preachers' morality
 * and affair state in MoralitySystem. Each clip array has a matching tag array, which is handed
 * back through the out parameter together with the chosen line.
 */
using UnityEngine;

public class SpecialDialogSet : MonoBehaviour
{
    public AudioClip[] m_linesBothDark;
    public string[] m_linesBothDarkTags;

    public AudioClip[] m_linesIsaacDarkRebeccaLight;
    public string[] m_linesIsaacDarkRebeccaLightTags;

    public AudioClip[] m_linesIsaacLightRebeccaDark;
    public string[] m_linesIsaacLightRebeccaDarkTags;

    public AudioClip[] m_linesBothLight;
    public string[] m_linesBothLightTags;
    
    public AudioClip[] m_linesAffairIsaac;
    public string[] m_linesAffairIsaacTags;

    public AudioClip[] m_linesAffairRebecca;
    public string[] m_linesAffairRebeccaTags;

    public AudioClip[] m_linesFallback;
    public string[] m_linesFallbackTags;

    public bool m_isMusic;
    /// <summary>
    /// Choice runs in three passes. First comes the first matching morality combination, checked in
    /// this order: both dark, Isaac dark with Rebecca light, Isaac light with Rebecca dark, both
    /// light. If that set is empty, the affair set of whichever preacher the affair names is used.
    /// Failing that, the fallback set is used. Affair lines are reached only through an empty set,
    /// so a non-empty set from the first pass is always used.
    /// </summary>
    public AudioClip GetSpecialLine( MoralitySystem moralitySystem, out string[] m_tags )
    {
        AudioClip[] theLines = m_linesFallback;
        m_tags = null;

        if ( moralitySystem.BothPreachersDark() )
        {
            theLines = m_linesBothDark;
            m_tags = m_linesBothDarkTags;
        }
        else if ( moralitySystem.IsaacDark() && moralitySystem.RebeccaLight() )
        {
            theLines = m_linesIsaacDarkRebeccaLight;
            m_tags = m_linesIsaacDarkRebeccaLightTags;
        }
        else if ( moralitySystem.IsaacLight() && moralitySystem.RebeccaDark() )
        {
            theLines = m_linesIsaacLightRebeccaDark;
            m_tags = m_linesIsaacLightRebeccaDarkTags;
        }
        else if ( moralitySystem.BothPreachersLight() )
        {
            theLines = m_linesBothLight;
            m_tags = m_linesBothLightTags;
        }

        if ( theLines.Length == 0 )
        {
            if ( moralitySystem.mv_preacherAffair == ePreacherAffair.IsaacAffair )
            {
                theLines = m_linesAffairIsaac;
                m_tags = m_linesAffairIsaacTags;
            }
            else if ( moralitySystem.mv_preacherAffair == ePreacherAffair.RebeccaAffair ) 
            {
                theLines = m_linesAffairRebecca;
                m_tags = m_linesAffairRebeccaTags;
            }
        }

        if ( theLines.Length == 0 )
        {
            theLines = m_linesFallback;
            m_tags = m_linesFallbackTags;
        }

        // When every candidate set is empty, the method logs an error and returns null.
        if ( theLines.Length > 0 )
        {
            return theLines[RandomPP.Range( 0, theLines.Length )];
        }
        else
        {
            Debug.LogError( "SpecialDialogLines returned an empty list!" );
            return null;
        }
    }
}
