/*
 * Keeps one scene-wide MortyManager and shows exactly one object from m_mortyverse at a time,
 * hiding all the others. SelectCarMorty picks the object in m_carMorty.
 */
using System.Collections.Generic;
using UnityEngine;

public class MortyManager : MonoBehaviour
{
    public static MortyManager Instance;
    [SerializeField]
    private List<GameObject> m_mortyverse = new List<GameObject>();
    [SerializeField]
    private GameObject m_carMorty;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Only this component is destroyed, not its GameObject, and the list check below still
            // runs.
            Destroy(this);
        }
        else
        {
            Instance = this;
        }

        // Putting the car object in the list lets SelectMorty hide it when another entry is
        // chosen.
        if (!m_mortyverse.Contains(m_carMorty))
        {
            m_mortyverse.Add(m_carMorty);
        }
    }
    public void SelectMorty(GameObject theChosenOne)
    {
        foreach (GameObject morty in m_mortyverse)
        {
            // Passing an object that is not in the list deactivates every entry.
            morty.SetActive(morty == theChosenOne);
        }
    }

    public void SelectCarMorty()
    {
        SelectMorty(m_carMorty);
    }
}
