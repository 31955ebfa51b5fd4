/*
 * Swaps the localization terms of paired Localize components between two columns, once per
 * component lifetime. Each entry trades terms with the entry at the same index in the other list,
 * and an object that receives an empty term is deactivated.
 */
using UnityEngine;
using I2.Loc;

public class UIControlsTextSwapper : MonoBehaviour
{
    public Localize[] m_firstObjects;
    public Localize[] m_secondObjects;

    bool m_didSwap = false;

    public void DoSwap()
    {
        if (!m_didSwap)
        {
            // The flag is set before the length check, so a mismatched pair of lists also uses up
            // the single swap, and later calls do nothing.
            m_didSwap = true;

            // Defensive debugging
            if (m_firstObjects.Length != m_secondObjects.Length)
            {
                Debug.LogError("Mismatch lists lengths in UIControlsTextSwapper");
                return;
            }

            // Cycle through the lists
            for (int index = 0; index < m_firstObjects.Length; ++index)
            {
                // Grab the current terms
                string firstTerm = m_firstObjects[index].Term;
                string secondTerm = m_secondObjects[index].Term;

                // Enable or disable the first collumn
                if (secondTerm == string.Empty)
                {
                    // Example: a first term "A" and an empty second term leave the first object
                    // hidden with the empty term and the second object shown with "A".
                    m_firstObjects[index].gameObject.SetActive(false);
                }
                else
                {
                    m_firstObjects[index].gameObject.SetActive(true);
                }
                m_firstObjects[index].SetTerm(secondTerm);

                // Enable or disable the second column
                if (firstTerm == string.Empty)
                {
                    m_secondObjects[index].gameObject.SetActive(false);
                }
                else
                {
                    m_secondObjects[index].gameObject.SetActive(true);
                }
                m_secondObjects[index].SetTerm(firstTerm);
            }
        }
    } // DoSwap
}
