using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An animal pen (CHICKENCOOP, APIARY, COWPASTURE, PIGPEN): it holds its animals (AnimalManager
/// children, inactive until bought), up to m_AnimalMax of its kind. A tap gathers what is made,
/// else feeds the hungry animals (a cat comes to look after them), else shows how long is left.
/// </summary>
public class DomesticAnimalManager : MonoBehaviour
{
	public enum AnimalType
	{
		CHICKEN,
		BEE,
		COW,
		PIG,
	}

	public AnimalType m_AnimalType = AnimalType.CHICKEN;
	/// <summary>Animals a pen holds, by AnimalType.</summary>
	public int[] m_AnimalMax = { 3, 3, 3, 3 };
	/// <summary>The pen's number among the pens of its kind.</summary>
	public int m_DomesticAnimalProperId;

	void Awake()
	{
		switch (name.Replace("(Clone)", string.Empty))
		{
		case "APIARY":
			m_AnimalType = AnimalType.BEE;
			break;
		case "COWPASTURE":
			m_AnimalType = AnimalType.COW;
			break;
		case "PIGPEN":
			m_AnimalType = AnimalType.PIG;
			break;
		case "CHICKENCOOP":
			m_AnimalType = AnimalType.CHICKEN;
			break;
		}
		foreach (AnimalManager animal in GetAnimals())
		{
			animal.m_Parent = transform;
		}
	}

	private AnimalManager[] GetAnimals()
	{
		return GetComponentsInChildren<AnimalManager>(true);
	}

	private List<AnimalManager> GetActiveAnimals()
	{
		List<AnimalManager> list = new List<AnimalManager>();
		foreach (AnimalManager animal in GetAnimals())
		{
			if (animal.gameObject.activeSelf)
			{
				list.Add(animal);
			}
		}
		return list;
	}

	public int GetActiveAnimalCount()
	{
		return GetActiveAnimals().Count;
	}

	public bool IsActiveAnimalFull()
	{
		int max = Mathf.Min(m_AnimalMax[(int)m_AnimalType], GetAnimals().Length);
		return GetActiveAnimalCount() >= max;
	}

	/// <summary>A bought animal joins the pen, hungry.</summary>
	public void ActivateAnimal()
	{
		if (IsActiveAnimalFull())
		{
			return;
		}
		foreach (AnimalManager animal in GetAnimals())
		{
			if (!animal.gameObject.activeSelf)
			{
				animal.m_Parent = transform;
				animal.m_State = AnimalManager.AnimalState.NONE;
				animal.gameObject.SetActive(true);
				return;
			}
		}
	}

	/// <summary>The first island's starting pen: one animal whose product is ready.</summary>
	public void FirstStartSet()
	{
		ActivateAnimal();
		foreach (AnimalManager animal in GetActiveAnimals())
		{
			animal.m_State = AnimalManager.AnimalState.FINISH;
		}
	}

	/// <summary>Animals whose product can be gathered.</summary>
	public int GetCompletionItemCount()
	{
		int count = 0;
		foreach (AnimalManager animal in GetActiveAnimals())
		{
			if (animal.m_State == AnimalManager.AnimalState.FINISH)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>True when the pen has animals and every one is making its product.</summary>
	public bool ActiveAnimalAllGrowing()
	{
		List<AnimalManager> animals = GetActiveAnimals();
		if (animals.Count == 0)
		{
			return false;
		}
		foreach (AnimalManager animal in animals)
		{
			if (animal.m_State != AnimalManager.AnimalState.WAITING)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>True while an animal of the pen is making its product.</summary>
	public bool IsAnyAnimalGrowing()
	{
		return GetActiveAnimals().Exists(animal => animal.m_State == AnimalManager.AnimalState.WAITING);
	}

	void OnTap()
	{
		ObjectManager objManager = GetComponent<ObjectManager>();
		if (objManager != null && !objManager.IsFixed())
		{
			return;
		}
		List<AnimalManager> animals = GetActiveAnimals();
		if (animals.Count == 0)
		{
			UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_ANIMAL_HOUSE);
			return;
		}
		bool done = false;
		foreach (AnimalManager animal in animals)
		{
			done |= animal.Harvest();
		}
		if (done)
		{
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchHarvesting, -1);
			return;
		}
		foreach (AnimalManager animal in animals)
		{
			done |= animal.Feed();
		}
		if (done)
		{
			CatController.CareAnimal(gameObject);
			return;
		}
		foreach (AnimalManager animal in animals)
		{
			if (animal.m_State == AnimalManager.AnimalState.WAITING)
			{
				OpenGrowMeter(animal);
				return;
			}
		}
	}

	/// <summary>Ends the making of every animal at once (time bought with rubies).</summary>
	public void SkipTime()
	{
		foreach (AnimalManager animal in GetActiveAnimals())
		{
			animal.SkipTime();
		}
	}

	private void OpenGrowMeter(AnimalManager animal)
	{
		GrowMeter meter = GrowMeter.sInstance;
		if (meter == null)
		{
			return;
		}
		meter.ResetManager();
		meter.Animal = animal;
		meter.transform.position = transform.position;
		meter.Apply(animal.Product, 1.0f);
		meter.CountFlag = true;
		meter.gameObject.SetActive(true);
	}
}
