/*
 * Connects tournament menu buttons to team calls on GlobalGameObject.game.api, taking arguments
 * from UIInput fields assigned in the Inspector. Responses from create, join, info, search and
 * list go only to the Unity log. Kick, leave, delete and submit pass empty callbacks. The calls
 * are independent and share no state.
 */
using System;
using UnityEngine;

public class NGUITournamentBehaviour : NGUIMenuBehaviour
{
    public UIInput createTeamName;
    public UIInput createTeamPassword;
    public UIInput JoinTeamId;
    public UIInput JoinTeamPassword;
    public UIInput getInfoId;
    public UIInput searchName;

    public void Create()
    {
        // A blank or whitespace-only password is sent as null rather than as an empty string. The
        // team name is trimmed as well.
        string password = createTeamPassword.value.Trim();
        GlobalGameObject.game.api.CreateTeam(createTeamName.value.Trim(), response =>
        {
            Debug.Log("TEAM CREATED: " + response.teamId);
        }, string.IsNullOrEmpty(password) ? null : password);
    }

    public void Join()
    {
        // Uses the same null-for-blank password rule as Create, but sends the team id untrimmed.
        string password = JoinTeamPassword.value.Trim();
        GlobalGameObject.game.api.JoinTeam(JoinTeamId.value, response =>
        {
            Debug.Log("TEAM JOINED");
        }, string.IsNullOrEmpty(password) ? null : password);
    }

    public void GetInfo()
    {
        GlobalGameObject.game.api.GetTeamInfo(getInfoId.value, response =>
        {
            Debug.Log("TEAM INFO");
        });
    }

    public void Search()
    {
        GlobalGameObject.game.api.SearchTeams(response =>
        {
            Debug.Log(string.Empty);
            // Logs each returned team's id, name and hasPassword flag between separator lines.
            foreach (BeloteAPI.BeloteAPITeam team in response.teams)
            {
                Debug.Log("==========TEAM " + team.id + " ==========");
                Debug.Log(team.name);
                Debug.Log(team.hasPassword);
                Debug.Log("===================================");
            }
        }, searchName.value);
    }

    public void ListTeams()
    {
        GlobalGameObject.game.api.ListTeams(response =>
        {
            Debug.Log(string.Empty);
            foreach (BeloteAPI.BeloteAPITeam team in response.teams)
            {
                Debug.Log("==========TEAM " + team.id + " ==========");
                Debug.Log(team.name);
                Debug.Log(team.hasPassword);
                Debug.Log("===================================");
            }
        }, null, 10);
    }

    public void KickMember()
    {
        GlobalGameObject.game.api.KickTeamMember(error =>
        {
        });
    }

    public void LeaveTeam()
    {
        GlobalGameObject.game.api.LeaveTeam(error =>
        {
        });
    }

    public void DeleteTeam()
    {
        GlobalGameObject.game.api.DeleteTeam(error =>
        {
        });
    }

    public void SubmitTeam()
    {
        GlobalGameObject.game.api.SubmitTeam(error =>
        {
        });
    }

    protected override void Reset()
    {
    }
}
