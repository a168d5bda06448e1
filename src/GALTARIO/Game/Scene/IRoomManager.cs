/*
 * Room contract that tracks spawnable participants as they join, leave and respawn, hands out free
 * spawn node ids, and answers player lookups and master-client status.
 */
using GALTARIO.Game.Actor;
using GALTARIO.Game.SpawnPoint;
using System.Collections.Generic;

namespace GALTARIO.Game.Scene
{
    public interface IRoomManager
    {
        void AddParticipant(SpawnableObject spawnable);
        void RemoveParticipant(SpawnableObject spawnable);
        void RespawnParticipant(SpawnableObject spawnable);
        int GetFreeNodeIdFor(SpawnableObject spawnable);

        BaseActor findNearestPlayer(BaseActor askingActor);

        bool isMasterClient { get; }
        List<BaseActor> getAllPlayers();
        BaseActor GetLocalPlayer();
        string GetStatusText();

        void CloseRoom();
        TeamplayRewards getFiendlyTeam();
        TeamplayRewards getHostileTeam();
    }
}
