/*
 * Tracks a character's health and runs its death sequence in a Photon multiplayer match. Damage
 * arrives from local hits, from the OnHitPhoton RPC and from a storm check that runs once a
 * second, and all of it goes through Deal. Deal scales and subtracts the damage, then sends the
 * new value to the other clients through SetHealth when this client owns the view. When health
 * reaches zero, Deal drops the weapons and broadcasts the buffered OnDeadPhoton RPC. OnDeadPhoton
 * chooses between respawn and elimination, updates the counters and the event feed, then calls
 * RespawnOrEndGame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace CoverShooter
{
    /// <summary>
    /// Character health providing persistant health with no regeneration (But you can build upon this).
    /// </summary>
    public class CharacterHealth : MonoBehaviour
    {
        /// <summary>
        /// Clamped to zero or more only by OnValidate in the editor; at runtime Deal can push it
        /// below zero.
        /// </summary>
        [Tooltip("Current health of the character.")]
        public float Health = 100;
        [Tooltip("Max health to regenerate to.")]
        public float MaxHealth = 100;
        [Tooltip("Amount of health regenerated per second.")]
        public float Regeneration;
        [Tooltip("Does the component reduce damage on hits. Usually used for debugging purposes to make immortal characters.")]
        public bool IsTakingDamage = true;
        [Tooltip("Are bullet hits done to the main collider registered as damage.")]
        public bool IsRegisteringHits = true;
        /// <summary>
        /// Photon owner id of the damage sender that brought health to zero; -1 means environmental
        /// or local damage.
        /// </summary>
        public int killerID = -1;

        private bool _isDead;
        private CharacterMotor _motor;
        /// <summary>
        /// Makes delayedEnd start only once; later eliminations only show the banner and hide the
        /// end screen.
        /// </summary>
        private bool showedEndScreen;
        /// <summary>
        /// Set on the first fatal Deal so that a second fatal Deal does not add another kill to
        /// KillCounterGui.
        /// </summary>
        private bool killed;
        
        /// <summary>
        /// Set only when this client's own Deal broadcast the local player's death; OnDeadPhoton
        /// ignores the local player's death without it.
        /// </summary>
        private bool myDeathPhoton;


        private void OnValidate()
        {
            Health = Mathf.Max(0, Health);
            MaxHealth = Mathf.Max(0, MaxHealth);
        }
        
        

        private void Start()
        {
            // The storm only deals damage in battle royale matches and never in the lobby.
            if (IngameManager.isBattleRoyale && !IngameManager.instance.isLobby)
                StartCoroutine(CheckStorm());

            
            _motor = GetComponent<CharacterMotor>();
        }


        private IEnumerator CheckStorm()
        {
            while (true)
            {
                // Because of this first wait, _motor, which Start assigns after starting the
                // coroutine, is set before it is used.
                yield return new WaitForSeconds(1);

                // Only the owner's client deals storm damage; the others get its health through SetHealth.
                if (_motor.photonView.isMine && IngameManager.isOnStorm(transform.position))
                {
                    // The local player takes 10 per second and other characters take 6; a sender
                    // of -1 marks the damage as environmental.
                    if (CharacterMotor.myPlayer && transform == CharacterMotor.myPlayerT)
                        Deal(10, false, -1);
                    else
                        Deal(6, false, -1);
                }
            }
        }


        public void OnDead()
        {
            _isDead = true;
        }


        public void OnHit(Hit hit)
        {
            // Tells Deal whether the local player landed the hit, so that a resulting kill can be
            // counted. Sender -1 lets even non-owner clients apply this damage.
            if (CharacterMotor.myPlayer && hit.Attacker == CharacterMotor.myPlayer.gameObject)
            {
                Deal(hit.Damage, true, -1);
            }
            else
            {
                Deal(hit.Damage, false, -1);
            }
        }


        [PunRPC]
        public void OnHitPhoton(Vector3 hitpoint, float Damage, int AttackerOwnerId, PhotonMessageInfo info)
        {
            // The hit point is relative to the character, so the character's position is added
            // before the pooled effect is spawned.
            Pool.Spawn(0, hitpoint + transform.position);
            // Passing the attacker id means that only the owning client applies the damage; the
            // other clients get the result through SetHealth.
            Deal(Damage, false, AttackerOwnerId);
        }


        IEnumerator delayedEnd()
        {
            // The banner is shown only if the motor is already dead by the end of the frame. The
            // end screen follows three seconds after the buttons are hidden.
            yield return new WaitForEndOfFrame();
            if (!GetComponent<CharacterMotor>().IsAlive)
                AdScript.ShowBanner();
            FindObjectOfType<GuiManager>().ResetButton.SetActive(false);
            FindObjectOfType<GuiManager>().MenuButton.SetActive(false);
            yield return new WaitForSeconds(3);
            FindObjectOfType<GuiManager>().ShowEndScreen();
            PlayerPrefs.SetInt("showAds", 1);



        }


        public void RespawnOrEndGame(bool respawn)
        {
            // Respawn or end game
            if (respawn)
            {
                // Only the owner starts the respawn wait, so the respawn is not started on every
                // client that receives the RPC.
                if (_motor.photonView.isMine)
                    _motor.StartCoroutine(_motor.RespawnWait());
            }
            else if (_motor.isMyPlayer)
            {
                if (!showedEndScreen)
                {
                    showedEndScreen = true;
                    StartCoroutine(delayedEnd());
                }
                else
                {
                    AdScript.ShowBanner();
                    GuiManager.instance.EndScreenHider();
                }
            }
        }


        [PunRPC]
        public void OnDeadPhoton(int senderID, int time, PhotonMessageInfo info)
        {
            // On the local player's client this runs only after its own Deal set myDeathPhoton.
            if (_motor.isMyPlayer && !myDeathPhoton)
                return;

            // Avoid exit from vehicle
            if (_motor.VehicleMode)
                _motor.VehicleID = -1;

            if (_motor.isEmoji)
                _motor.OffEmoji();

            _motor.isRun = true;
           
            

            bool respawn = true;
            IngameManager instance = IngameManager.instance;

            // Mode 4 always respawns. In other modes a second death eliminates the character, and
            // so does a first death with less than 60 seconds left.
            if (PlayerPrefs.GetInt("Mode", 1) != 4)
            {
                if (instance.DeathCount.Contains(_motor.GetMyID()))
                    respawn = false;
                else
                {
                    // time and StartTime are server timestamps in milliseconds. For example, with
                    // fullTime 300 and 250000 ms elapsed, curtime is 300 - 250 = 50, which is
                    // under 60, so there is no respawn.
                    float curtime = instance.fullTime - (time - instance.StartTime) / 1000;

                    if (curtime < 60)
                        respawn = false;

                    // Records the first death, so the next death for this id takes the elimination
                    // branch.
                    instance.DeathCount.Add(_motor.GetMyID());
                }
            }


            if (!respawn)
            {

                // Stores the elimination timestamp, overwriting any earlier one for the same id.
                if (IngameManager.instance.DeathTimes.ContainsKey(_motor.GetMyID()))
                {
                    IngameManager.instance.DeathTimes[_motor.GetMyID()] = time;
                }
                else
                {
                    IngameManager.instance.DeathTimes.Add(_motor.GetMyID(), time);
                }

                FindObjectOfType<PlayerCounterGui>().Del(_motor.GetMyID());   
            }



            
            // SendMessage reaches this component's OnDead and every other component on the
            // GameObject.
            SendMessage("OnDead");

            // Disable weapon items
            if (_motor.CurrentWeapon - 1 >= 0)
            {
                WeaponDescription description = _motor.Weapons[_motor.CurrentWeapon - 1];
                if (description.Item)
                    description.Item.SetActive(false);
            }

            // The value -2 matches no senderID, including -1, when there is no local player.
            int myID = -2;

            if (CharacterMotor.myPlayer)
            {
                myID = CharacterMotor.myPlayer.GetMyID();
            }

            bool KillerIsMyPlayer = senderID == myID;


            RespawnOrEndGame(respawn);

            if ( _motor.isBot && FindObjectOfType<PlayerCounterGui>().counts.Count < 1)
            {
                IngameManager.instance.GetComponent<PhotonView>().RPC("ShowWinner", PhotonTargets.AllBuffered, new object[] { _motor.PlayerName });
            }

            // The kill is credited to senderID even when it is -1 for environmental deaths.
            KillAndDeathCounter.instance.AddKill(senderID);
            KillAndDeathCounter.instance.AddDeath(_motor.GetMyID());

            
         

            if (KillerIsMyPlayer && !_motor.isMyPlayer)
            {

                KillCounterGui.Add();
                CharacterMotor.myPlayer.AddPotion();
                GuiManager.instance.ShowKilled(_motor.PlayerName);
            }


            if (PhotonNetwork.offlineMode)
            {
                // Offline, names come from the CharacterMotors list. The Substring drops
                // everything up to the first ")", and the whole name is kept when there is none.
                if (senderID == -1)
                {
                    if (info.sender!=null)
                        EventDisp.instance.ShowEvent(_motor.PlayerName.Substring(_motor.PlayerName.IndexOf(")") + 1) + " Died");
                }

                else
                {
                    // Stays empty if no motor has senderID, and the message then starts with "
                    // Killed".
                    string killerName = string.Empty;

                    List<CharacterMotor> players = IngameManager.instance.CharacterMotors;
                    for (int i = 0; i < players.Count; i++)
                    {
                        if (players[i].GetMyID() == senderID)
                        {
                            killerName = players[i].PlayerName;
                            break;
                        }
                    }
                    EventDisp.instance.ShowEvent(killerName.Substring(killerName.IndexOf(")") + 1) + " Killed " + _motor.PlayerName.Substring(_motor.PlayerName.IndexOf(")") + 1));
                }
            }

            else
            {
                if (senderID == -1)
                {
                    if (info.sender!=null)
                        EventDisp.instance.ShowEvent(info.sender.NickName.Substring(info.sender.NickName.IndexOf(")") + 1) + " Died");
                }
                else
                {
                    // Online, the killer's name comes from Find. The victim's name comes from
                    // info.sender, the client that sent the RPC and owns the dying character.
                    PhotonPlayer owner = PhotonPlayer.Find(senderID);
                    if (info.sender!=null && owner!=null)
                        EventDisp.instance.ShowEvent(owner.NickName.Substring(owner.NickName.IndexOf(")") + 1) + " Killed " + info.sender.NickName.Substring(info.sender.NickName.IndexOf(")") + 1));
                }
            }


            
        }


        public void Medkit()
        {
            // Only the owner, or a character without Photon, refills health; the owner then pushes
            // the value to the others.
            if (_motor.hasPhoton && !_motor.photonView.isMine)
                return;

            Health = MaxHealth;

            if (_motor.photonView.isMine)
                _motor.photonView.RPC("SetHealth", PhotonTargets.Others, Health);
        }


        [PunRPC]
        public void SetHealth(float health, PhotonMessageInfo info)
        {
            // Only overwrites the value; death on receiving clients comes from OnDeadPhoton, not
            // from here.
            Health = health;
        }



        /// <summary>
        /// Reduce health of the character.
        /// </summary>
        public void Deal(float amount, bool AttackerisMyPlayer, int senderID)
        {
            // Damage from a networked sender is applied only by the owner. Sender -1 is applied on
            // every client.
            if (!_motor.photonView.isMine && senderID != -1) 
                return;

            if (!_motor.IsAlive || !IsTakingDamage)
                return;


           

            // Update health and die if it's 0
            if (_motor.isBot)
            {
                // Bots take a third more damage. One time in three, a hit also points the bot's
                // FighterBrain at the local player, whoever the attacker was.
                amount *= 1.33f;
                if (Random.Range(0, 3) == 0 && CharacterMotor.myPlayer)
                    _motor.GetComponent<FighterBrain>().setThreat(CharacterMotor.myPlayer._actor, CharacterMotor.myPlayer.transform.position, CharacterMotor.myPlayer._actor.Cover);
            }

            if (CharacterMotor.myPlayer && CharacterMotor.myPlayer.gameObject == gameObject)

            {

                if (PhotonNetwork.offlineMode)
                {
                    // Offline the local player takes a third of the damage, so 30 becomes 10.
                    Health -= amount / 3;
                }
                else
                    Health -= amount;
            }
                

            else
                Health -= amount;

            if (_motor.photonView.isMine)
                _motor.photonView.RPC("SetHealth", PhotonTargets.Others, Health);



        // Health can jump below zero in one hit, so the check is <= rather than == 0.
        if (Health <= 0)
            {

                if (CharacterMotor.myPlayer && CharacterMotor.myPlayer.gameObject == gameObject)
                {
                  
                }
                
                else
                  {
                    if (AttackerisMyPlayer && !killed)
                      {
                        KillCounterGui.Add();
                       }
                    

                }


                // Mode 0 keeps the weapons on death; every other mode drops each slot.
                if (PlayerPrefs.GetInt("Mode", 1) != 0)
                {
                    for (int i = 0; i < _motor.Weapons.Length; i++)
                    {
                        _motor.DropWeapon(i);
                    }
                }

                killed = true;
                killerID = senderID;
                if (_motor.hasPhoton)
                {
                    if (_motor.isMyPlayer)
                        myDeathPhoton = true;
                    // Sent buffered so that late joiners also run the death. The server timestamp
                    // becomes the time that OnDeadPhoton uses to decide on respawn.
                    _motor.photonView.RPC("OnDeadPhoton", PhotonTargets.AllBuffered, senderID, PhotonNetwork.ServerTimestamp);
                }
                else
                {
                    // Without Photon there is no RPC, so the death is run locally.
                    _motor.isRun = true;
                    SendMessage("OnDead");
                }
            }

            if (senderID != -1)
                if (_motor.isMyPlayer)
                {
                    // Shows the local player who hit them, looked up by sender id in
                    // CharacterOwners.
                    GuiManager.instance.ShowHitmarker(IngameManager.instance.CharacterOwners[senderID]);
                }
        }
    }
}
