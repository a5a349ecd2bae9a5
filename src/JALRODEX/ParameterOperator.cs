using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// Conditon에서 조건을 판단하기 위해  조건 함수나 조건 연산자에 들어가 있는 변수나 값을 가져야 한다.
    /// 해당 클래스는 조건문에서 넘겨받는 조건 연산자나 조건 함수의 상세 구현과 해당 구현의 실행에 필요한 변수를 가지고 있다.
    /// 한번 생성되면 조건문에서 계속 변경 가능성 있는 변수의 값을 변경 하여 사용한다.
    /// </summary>
    public class ParameterOperator<T>
    {
        /// <summary>
        /// Unused static field.
        /// </summary>
        private static Dictionary<String, int> ado;

        public ParameterOperator()
        { }

        public virtual void SetParameters(T value1, T value2) { }

        public virtual bool Test() { return false; }
        
        /// <summary>
        /// 조건문 에서 필요한 연산자를 생성하기 위한 static 함수 float 형 비교 연산을 지원합니다.
        /// </summary>
        /// <param name="predicate"> 연산 작업 을 나타낸다. 예 LessThanOrEqual</param>
        /// <returns> 알 수 없는 연산이면 null</returns>
        public static ParameterOperator<float> CreateParameterOperator(string predicate)
        {
            switch (predicate)
            {
                case "LessThanOrEqual":
                    return new FloatLessThanOrEqualParameterOperator();
                case "GreaterThanOrEqual":
                    return new FloatGreaterThanOrEqualParameterOperator();
                case "Equal":
                    return new FloatEqualParameterOperator();
                case "NotEqual":
                    return new FloatNotEqualParameterOperator();
            }

            // An unknown predicate returns null, and the condition that owns it then throws
            // NullReferenceException the first time Test is called.
            return null;
        }
    }

    public class FloatLessThanOrEqualParameterOperator : ParameterOperator<float>
    {
        float value1;
        float value2;

        public FloatLessThanOrEqualParameterOperator():base()
        {          
            
        }

        /// <summary>
        /// value1 is the measured value and value2 is the threshold from the table.
        /// </summary>
        public override void SetParameters(float value1, float value2)
        {
            this.value1 = value1;
            this.value2 = value2;
        }

        public override bool Test()
        {
            return value1 <= value2;
        }
    }

    public class FloatGreaterThanOrEqualParameterOperator : ParameterOperator<float>
    {
        float value1;
        float value2;

        public FloatGreaterThanOrEqualParameterOperator() : base()
        {

        }

        public override void SetParameters(float value1, float value2)
        {
            this.value1 = value1;
            this.value2 = value2;
        }

        public override bool Test()
        {
            return value1 >= value2;
        }
    }

    public class FloatEqualParameterOperator : ParameterOperator<float>
    {
        float value1;
        float value2;

        public FloatEqualParameterOperator() : base()
        {

        }

        public override void SetParameters(float value1, float value2)
        {
            this.value1 = value1;
            this.value2 = value2;
        }

        public override bool Test()
        {
            // Approximately allows a tiny tolerance, so hit-point ratios such as 0.3 versus
            // 0.30000001 count as equal.
            return Mathf.Approximately(value1, value2);
        }
    }

    public class FloatNotEqualParameterOperator : ParameterOperator<float>
    {
        float value1;
        float value2;

        public FloatNotEqualParameterOperator() : base()
        {

        }

        public override void SetParameters(float value1, float value2)
        {
            this.value1 = value1;
            this.value2 = value2;
        }

        public override bool Test()
        {
            return !Mathf.Approximately(value1, value2);
        }

    }
}
