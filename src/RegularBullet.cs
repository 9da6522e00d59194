/*
 * Moves one bullet on each Update and resolves what it strikes. The constructor places the bullet
 * at a rotated origin offset and gives it a randomly spread heading with a fixed per-step
 * velocity. Each Update shifts it by that velocity plus the frame's world movement, flags it when
 * it enters a wall, and then checks the live characters within 50 units. A character with a
 * deflect passive may turn the bullet aside; otherwise a short look-ahead decides between normal
 * and quadruple damage. In every case the bullet ends by setting intersected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace solvevo
{
    class RegularBullet : IProjectile
    {
        Game1 game;
        Vector2 movement = new Vector2(0, 0);
        float[] location = new float[2];
        float rotation;
        int Damage;
        bool intersection = false;

        internal RegularBullet(Game1 Game, float[] Location, float Rotation, float Accuracy, float Speed, int bulletDamage, Vector2 origin) 
        {
            game = Game;

            // Subtracts the origin rotated by the firing angle, so the bullet starts at that
            // offset turned with the shooter rather than at Location itself.
            location[0] = Location[0] - Vector2.Transform(origin, Matrix.CreateRotationZ(Rotation)).X;
            location[1] = Location[1] - Vector2.Transform(origin, Matrix.CreateRotationZ(Rotation)).Y;

            Random rand = new Random();
            // accLoss is a whole number from 0 up to Accuracy minus 1; an Accuracy below 1 gives
            // 0, and a negative value makes Next throw.
            int accLoss = rand.Next((int)Accuracy);

            

            Damage = bulletDamage;
            // Spreads the heading across a cone measured in degrees: with Accuracy 10 the offset
            // is -5 plus 0 to 9, so it ranges from 5 degrees on one side to 4 on the other.
            rotation = Rotation - MathHelper.ToRadians(Accuracy) / 2 + MathHelper.ToRadians(accLoss);

            // Per-step velocity of length Speed along the final heading; Update subtracts it, so
            // the bullet travels opposite to this vector.
            movement = Vector2.Transform(new Vector2(Speed, 0), Matrix.CreateRotationZ(rotation));
        }

        public void Update(IWorld world)
        {
            // Subtracting game.movement too, as TestWorld does to its origin, keeps the bullet
            // fixed relative to the world while the view scrolls.
            location[0] -= movement.X + game.movement.X;
            location[1] -= movement.Y + game.movement.Y;

            // Truncates the location to an integer point and stops at the first wall that contains
            // it; the character check below still runs after a wall hit.
            for (int i = 0; i < world.walls.Count(); i++)
                if (world.walls[i].Contains(new Point((int)location[0], (int)location[1])))
                {
                    intersection = true;
                    break;
                }
            
            for (int i = 0; i < game.characterList.Count(); i++)
            {
                float distance;
                // Dead characters are given distance 100, beyond the 50-unit hit radius, so they
                // never take the bullet.
                if (game.characterList[i].Alive)
                    distance = Vector2.Distance(new Vector2(location[0], location[1]), new Vector2(game.characterList[i].CharacterLocation[0], game.characterList[i].CharacterLocation[1]));
                else
                    distance = 100;

                if (distance <= 50)
                {
                    List<PassiveAbilities> passives = game.characterList[i].passiveAbilities;
                    PassiveAbilities passive = PassiveAbilities.none;

                    // Takes the first deflect passive in the list, so a character with both tiers
                    // uses whichever is listed first.
                    for (int j = 0; j < passives.Count(); j++)
                    {
                        if (passives[j] == PassiveAbilities.deflectTierOne || passives[j] == PassiveAbilities.deflectTierTwo)
                        {
                            passive = passives[j];
                            break;
                        }
                    }

                    bool deflect = false;

                    int deflectChance = 0;
                    if (passive == PassiveAbilities.deflectTierOne) deflectChance = 10;
                    else if (passive == PassiveAbilities.deflectTierTwo) deflectChance = 25;

                    Random rand = new Random();
                    // Next(100) yields 0 to 99, so tier one deflects on 10 of 100 values and tier
                    // two on 25; with no deflect passive the threshold is 0 and the bullet never
                    // deflects.
                    int chance = rand.Next(100);

                    if (chance < deflectChance)
                        deflect = true;

                    if (!deflect)
                    {
                        //We have a hit, now we need to see if we should replace the intended target
                        bool redirect = false;

                        // A copy of location, so the look-ahead steps leave the bullet itself in
                        // place.
                        float[] replaceLocation = (float[])location.Clone();
                        float newDist = distance;

                        // Steps a copy forward up to 25 times: if the gap grows, the bullet is
                        // moving past the target and the loop stops; if the gap falls under 30
                        // first, the hit is marked redirect.
                        for (int j = 0; j < 25; j++)
                        {
                            replaceLocation[0] -= movement.X + game.movement.X;
                            replaceLocation[1] -= movement.Y + game.movement.Y;

                            newDist = Vector2.Distance(new Vector2(replaceLocation[0], replaceLocation[1]), new Vector2(game.characterList[i].CharacterLocation[0], game.characterList[i].CharacterLocation[1]));

                            if (newDist > distance)
                                break;
                            

                            if (newDist < 30)
                            {
                                redirect = true;
                                break;
                            }

                        }

                        // A redirect hit costs four times the damage, so damage 10 removes 40
                        // Health; any other hit removes 10.
                        if (redirect)
                            game.characterList[i].Health -= damage * 4;
                        else
                            game.characterList[i].Health -= damage;

                        
                        // The loop stops here, so only the first character in range takes the hit.
                        intersection = true;
                        break;
                    }
                    else
                    {
                        // A deflected bullet is spent, so it is not rolled for again.
                        game.characterList[i].InputMessage("Deflect");
                        intersection = true;
                        break;
                    }

                }
            }
        }
        public ProjectileType projectileType
        {
            get
            {
                return ProjectileType.regularBullet;
            }
        }

        public bool intersected
        {
            get
            {
                return intersection;
            }
        }

        float[] IProjectile.location
        {
            get
            {
                return location;
            }
        }

        public Texture2D image
        {
            get
            {
                // Calls Load on every access; ContentManager caches assets by name, so later calls
                // return the texture already loaded.
                return game.Content.Load<Texture2D>("RegularBullet");
            }
        }

        float IProjectile.rotation
        {
            get
            {
                return rotation;
            }
        }

        public int damage
        {
            get
            {
                return Damage;
            }
        }
    }
}
