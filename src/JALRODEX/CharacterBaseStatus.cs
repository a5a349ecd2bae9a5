namespace JALRODEX {
    /// <summary>
    /// 캐릭터 기본스탯;생명력, 공격력, 방어력, 크리티컬확률, 이동속도
    /// </summary>
    public class CharacterBaseStatus {
        /// <summary>
        /// Every stat starts at 0, so adding a new instance changes nothing.
        /// </summary>
        public CharacterBaseStatus() { }

        float _hitpoint = 0;
        float _attack = 0;
        float _defense = 0;
        float _criticalProb = 0;
        float _movementSpeed = 0;

        /// <summary>
        /// 생명력
        /// </summary>
        public float HitPoint { get { return this._hitpoint; } set { _hitpoint = value; } }
        /// <summary>
        /// 공격력
        /// </summary>
        public float Attack { get { return this._attack; } set { _attack = value; } }
        /// <summary>
        /// 방어력
        /// </summary>
        public float Defense { get { return this._defense; } set { _defense = value; } }
        /// <summary>
        /// 크리티컬확률
        /// </summary>
        public float CriticalProb { get { return this._criticalProb; } set { _criticalProb = value; } }
        /// <summary>
        /// 이동속도
        /// </summary>
        public float MovementSpeed { get { return this._movementSpeed; } set { _movementSpeed = value; } }


        /// <summary>
        /// 기본스탯추가
        /// </summary>
        /// <param name="addStatus">추가스탯</param>
        public void AddStatus(CharacterBaseStatus addStatus) {
            // Sums each stat field by field; Attack 10 plus 5 gives 15. A null addStatus throws
            // NullReferenceException, and nothing is clamped, so negative values lower the totals.
            _attack += addStatus.Attack;
            _defense += addStatus.Defense;
            _hitpoint += addStatus.HitPoint;
            _criticalProb += addStatus.CriticalProb;
            _movementSpeed += addStatus.MovementSpeed;
        }

    }//class CharacterBaseStatus
}
