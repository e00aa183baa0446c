/*
 * Shows one ingredient requirement row. It loads the ingredient texture from the
 * Textures/Ingredients resource path and fills the optional name and amount labels, turning the
 * held amount red when it is below the required maximum.
 */
using UnityEngine;

public class DCUIIngredientRequirement : MonoBehaviour
{
    [SerializeField]
    protected UITexture texture;
    [SerializeField]
    protected UILabel nameLabel;
    [SerializeField]
    protected UILabel amountLabel;

    /// <summary>
    /// Overload for rows with no name; it passes an empty string to the name label.
    /// </summary>
    public void Populate(int amount, int max, string textureName)
    {
        Populate(string.Empty, amount, max, textureName);
    }

    public void Populate(string name, int amount, int max, string textureName)
    {
        texture.SetTexture("Textures/Ingredients/" + textureName);
        if (nameLabel != null)
        {
            nameLabel.text = name;
        }
        if (amountLabel != null)
        {
            // NGUI colour tags: amount 3 and max 5 give "[FF0000]3[-] / 5", with only the 3 in
            // red. An amount equal to or above max is printed plain.
            if(amount < max)
            {
                amountLabel.text = "[FF0000]"+amount.ToString()+"[-] / " + max.ToString();
            }
            else
            {
                amountLabel.text = amount.ToString() + " / " + max.ToString();
            }
        }
    }
}
