/*
 * A declared project: its type and the cards forming it, ranked against other projects and scored
 * by type.
 */
using System;
using System.Collections.Generic;

public class Project : IComparable
{

	public ProjectType type;
	public List<CardModel> projectCards;

	public Project(ProjectType type, List<CardModel> projectCards)
	{
		this.type = type;
		this.projectCards = projectCards;
	}

	/// <summary>
	/// Ranks first by the type's enum number, and between two Hundred projects the one with more
	/// cards ranks higher. Otherwise it uses CompareNew on each project's card at the index of the
	/// other project's last card. Any exception, such as an index out of range, gives 0.
	/// </summary>
	public int CompareTo(object obj)
	{
		Project project = (Project) obj;
		if (project.type != type)
		{
			return ((int)type).CompareTo((int)project.type);
		}

		if (type == ProjectType.Hundred)
		{
			if (projectCards.Count != project.projectCards.Count)
				return projectCards.Count.CompareTo(project.projectCards.Count);
		}

		try
		{
			return ProjectCardComparator.instance().CompareNew(projectCards[project.projectCards.Count - 1], project.projectCards[project.projectCards.Count - 1]);
		}
		catch (Exception)
		{
			return 0;
		}
	}

	/// <summary>
	/// Fixed points per type: 20, 50, 100 and 400, with 0 for any other type.
	/// </summary>
	public int GetScore()
	{
		switch (type)
		{
			case ProjectType.Sira:
				return 20;
			case ProjectType.Fifty:
				return 50;
			case ProjectType.Hundred:
				return 100;
			case ProjectType.Fourhundred:
				return 400;
			default:
				return 0;
		}
	}

	public override string ToString()
	{
		switch (type)
		{
			case ProjectType.Sira:
				return "سرا";
			case ProjectType.Fifty:
				return "خمسين";
			case ProjectType.Hundred:
				return "مئه";
			case ProjectType.Fourhundred:
				return "اربعمئه";
			default:
				return base.ToString();
		}
	}
}
