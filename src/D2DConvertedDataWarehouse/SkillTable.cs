
/*
 * Holds one difficulty's skill numbers for a track. MakeMinMax stores the top of the range as
 * speed_factor and its width as skill_range, so 0.7975 and 0.92 give 0.92 and 0.1225.
 * draft_skill_f stays 1.0 and max_adjusted_skill stays 1.05 from the private constructor unless
 * Make or the chainable setters change them.
 */
namespace D2DConvertedDataWarehouse
{
	public class SkillTable
	{
		private SkillTable()
		{
			this.speed_factor = 0.0f;
			this.skill_range = 0.0f;
			this.draft_skill_f = 1.0f;
			this.max_adjusted_skill = 1.05f;
		}

		public static SkillTable MakeMinMax(float min_skill, float max_skill)
		{
			return new SkillTable { speed_factor = max_skill, skill_range = max_skill - min_skill };
		}

		public static SkillTable Make(float min_skill, float max_skill, float draft_skill_f, float max_adjusted_skill)
		{
			SkillTable st = MakeMinMax(min_skill, max_skill);
			st.draft_skill_f = draft_skill_f;
			st.max_adjusted_skill = max_adjusted_skill;
			return st;
		}

		public SkillTable SetDraftSkillF(float f) { draft_skill_f = f; return this; }
		public SkillTable SetMaxAdjustedSkill(float f) { max_adjusted_skill = f; return this; }

		public float speed_factor;
		public float skill_range;
		public float draft_skill_f;
		public float max_adjusted_skill;
	}
}
