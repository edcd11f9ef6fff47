/*
 * One seat in the game: an identifier, a display name, its own CardHand built on the model, the
 * card it played and the taker flag. The taker flag is written through IsTaker and read through
 * Taker.
 */
using UnityEngine;

    public class Player
    {
        public int ID;
        protected internal string name;
        protected internal readonly CardHand hand;
        protected internal bool isTaker;
        protected internal CardModel cardPlayed;
        public bool HasEkka;

        public Player(GameModel model)
        {
            name = string.Empty;
            hand = new CardHand(model);
            cardPlayed = null;
            isTaker = false;
            ID = -1;
        }

        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                this.name = value;
            }
        }

        public virtual CardHand Hand
        {
            get
            {
                return hand;
            }
        }

        public virtual bool Taker
        {
            get
            {
                return isTaker;
            }
        }

        public virtual bool IsTaker
        {
            set
            {
                // Setting true first clears the flag on every player of the network controller's
                // model, so only one player there is taker. Setting false touches only this
                // player.
                if (value)
                {
                    foreach (Player player in GameNetworkController.networkInstance.model.players)
                    {
                        player.isTaker = false;
                    }
                }

                isTaker = value;
            }
        }

        /// <summary>
        /// Reference equality. A non-Player argument makes the cast throw InvalidCastException, and
        /// null returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            Player other = (Player)obj;

            return (other == this);
        }

        public override string ToString()
        {
            return Name;
        }

    }
