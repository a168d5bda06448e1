/*
 * Keeps a local achievement's progress as both a percentage and a count out of maxAmount, and each
 * progress setter recomputes the other value so the two stay in step. The progress setters never
 * touch completed or hidden. Only setCompleted and update change those.
 */
using UnityEngine.SocialPlatforms;

using System;

namespace GALTARIO.Common.Service.Achievement
    {
    public class MyAchievement : IAchievement
        {
        public string id { get; set; }
        public bool completed { get; private set; }
        public bool hidden { get; private set; }
        public DateTime lastReportedDate { get; private set; }

        /// <summary>
        /// A value below 100 never gives the full count: an amount that rounds down to 0 is raised
        /// to 1 unless maxAmount is 1, and one that reaches maxAmount drops to maxAmount - 1. For example, with maxAmount
        /// 10, 5% gives curAmount 0, so it becomes 1 and the percentage 10; 99.9% gives 9.
        /// </summary>
        public double percentCompleted
            {
            get
                {
                return _percentCompleted;
                }

            set
                {
                if( value < 100 )
                    {
                    if( value > 0 )
                        {
                        _percentCompleted = value;
                        _curAmount = ( int )( maxAmount * value / 100 );

                        if( _curAmount == 0 && maxAmount != 1 )
                            {
                            _curAmount = 1;
                            _percentCompleted = _curAmount * 100.0 / maxAmount;
                            }
                        else if( _curAmount == maxAmount )
                            {
                            _curAmount = maxAmount - 1;
                            }
                        }
                    else
                        {
                        _percentCompleted = 0;
                        _curAmount = 0;
                        }
                    }
                else
                    {
                    _percentCompleted = 100;
                    _curAmount = maxAmount;
                    }
                }
            }

        public int curAmount
            {
            get
                {
                return _curAmount;
                }

            set
                {
                // Zero clears both values. A count below maxAmount sets the percentage from it, so
                // 3 of 10 gives 30. Any count at or above maxAmount is clamped to maxAmount and
                // 100 percent.
                if( value == 0 )
                    {
                    _curAmount = 0;
                    _percentCompleted = 0;
                    }
                else if( value < maxAmount )
                    {
                    _curAmount = value;
                    _percentCompleted = _curAmount * 100.0 / maxAmount;
                    }
                else
                    {
                    _curAmount = maxAmount;
                    _percentCompleted = 100;
                    }
                }
            }

        public int maxAmount { get; private set; }

        private double _percentCompleted;
        private int _curAmount;

        /// <summary>
        /// maxAmount is fixed here and read by both progress setters. It must be in place before
        /// any progress is applied. completed starts false and both amounts start at zero.
        /// </summary>
        public MyAchievement( string id, bool hidden, int maxAmount )
            {
            this.id = id;
            this.hidden = hidden;
            this.maxAmount = maxAmount;
            }

        /// <summary>
        /// Invokes the callback with true straight away; nothing is recorded or sent.
        /// </summary>
        public void ReportProgress( Action< bool > callback )
            {
            if( callback != null ) callback( true );
            }

        public void setCompleted()
            {
            completed = true;
            hidden = false;
            // The percentCompleted setter already sets curAmount to maxAmount, so the next line
            // writes the same value again.
            percentCompleted = 100;
            curAmount = maxAmount;
            }
        
        public void setVisible()
            {
            hidden = false;
            }

        /// <summary>
        /// Below 100 percent the external state is copied, and the percentage passes through the
        /// setter's rounding: an external 5 percent with maxAmount 10 becomes 10 here. At 100 or
        /// more the achievement is marked completed and unhidden.
        /// </summary>
        public void update( IAchievement external )
            {
            // update only if external achievement is not 'completed'
            if( external.percentCompleted < 100 )
                {
                completed = external.completed;
                hidden = external.hidden;

                percentCompleted = external.percentCompleted;
                }
            else setCompleted();

            // update always
            if( lastReportedDate != external.lastReportedDate ) lastReportedDate = external.lastReportedDate;
            }
        }
    }
