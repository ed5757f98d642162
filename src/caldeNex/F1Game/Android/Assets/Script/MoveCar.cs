/*
 * Drives one race car, either from player input (keyboard, on-screen buttons or tilt) or from a
 * waypoint-following AI, and also draws the player's HUD. Every physics step, FixedUpdate finds
 * the nearest waypoint on the Pista path and advances the steering target. It then fills the
 * shared accelerate and steer fields and turns them into wheel torque and steer angle on the
 * WheelCar colliders. OnGUI runs only for the principal car; it shows speed, laps, times and
 * position, and it sets Principal.Valendo once the countdown ends, which lets FixedUpdate start
 * moving the cars.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class MoveCar : MonoBehaviour
{
	public bool isBot = true;
	public bool isPrincipal;
	private bool isPrimeiroLugar;
	public int posicao;
	/// <summary>
	/// Index of the waypoint the car steers toward; it only ever advances by one, or wraps from the
	/// last index to 0.
	/// </summary>
	public int Carrinho_pcNextStep;
	public int Carrinho_PontoProx;
	public int pontoProx;
	/// <summary>
	/// Distance to the nearest waypoint; the sign says which side of that waypoint the car is on.
	/// </summary>
	public int Carrinho_DistPonto;
	private float Carrinho_keyAce;
	private float Carrinho_keyDir;
	private bool Carrinho_HandBrake;
	private int ang;
	
	private string versionF1Game = "F1Game ";
	
	private bool force = true;
	public float steer_max = 20.0f;
	public float motor_max = 100.0f;
	public float brake_max = 50.0f;
	
	public WheelCar scrWeel;
	public AudioSource derrapaSom;
	private float steer;
	private int forward;
	private int back;
	private float motor;
	private float brake;
	private bool reverse;
	private int speed;
	private float turn;
	private bool restoreCar = false;
	
	private bool botaoAcelerar = false;
	private bool botaoVoltar = false;
	
	// Use this for initialization
	void Start () {
		versionF1Game += _versao.versao;
		// Only a car carrying an enabled AudioListener, the one being heard, gets its engine
		// volume lowered to 0.1.
		if (this.GetComponent(typeof(AudioListener)) != null){
			AudioListener b = GetComponent<AudioListener>();
			if (b.enabled){
				this.GetComponent<AudioSource>().volume = 0.1f;
			}
		}
	}
	
	float getCarrinho_left() { return this.transform.localPosition.x; }
	float getCarrinho_Top() { return this.transform.localPosition.z; }
	float getCarrinhoDirecao() { return this.transform.localRotation.eulerAngles.y; }
	bool getCarrinho_Visible() { return true; }
	int getVelMax() { return 9999; }
	int getCarrinho_Velocidade() {
		// Converts physics speed to display units, e.g. 20 m/s × 300 / 80 = 75.
		int v = (int)(this.GetComponent<Rigidbody>().velocity.magnitude * 300.0f / 80.0f);
		return v;
	}
	public int getVoltas() {
		return GetComponent<ContaVoltas>().voltas;
	}
	public int getMaxVoltas() {
		return Principal.voltas;
	}
	public int getPonto() {
		int Ponto = 0;
		Ponto = Carrinho_PontoProx;
		// At waypoint 0 before ContaVoltas.passouDepois is set, this reports one past the last
		// index rather than 0.
		if (Ponto == 0){
			ContaVoltas c = GetComponent<ContaVoltas>();
			if (!c.passouDepois){
				Ponto = Pista.uboundCaminhoPista + 1;
			}
		}
		pontoProx = Ponto;
		return Ponto;
	}
	void getInput() {
		Carrinho_keyDir = Input.GetAxis("Horizontal") ;
		// Tilt overrides the keyboard when it passes ±0.1 and is doubled; FixedUpdate clamps it,
		// so a tilt of 0.4 gives 0.8 and 0.6 gives 1.2, clamped to 1.
		if (lePreferenciaEixo() > 0.1f){
			Carrinho_keyDir = 2.0f * lePreferenciaEixo();
		}
		if (lePreferenciaEixo() < -0.1f){
			Carrinho_keyDir = 2.0f * lePreferenciaEixo();
		}
		
		Carrinho_keyAce = Input.GetAxis("Vertical") ;
		if (botaoAcelerar){
			Carrinho_keyAce = 1.0f;
		}
		if (botaoVoltar){
			Carrinho_keyAce = -1.0f;
		}
		// The flip happens once, on the first frame after R stops reporting pressed: the car
		// rotates 180° about its forward axis.
		if (Util.KeyPressed(KeyCode.R)) {
			restoreCar = true;
		} else {
			if (restoreCar){
				restoreCar = false;
				transform.Rotate(Vector3.forward, -180);
			}
		}
		if (Util.KeyPressed(KeyCode.Space)) {
			// One-shot handbrake, cleared by FixedUpdate after it applies it.
			Carrinho_HandBrake = true;
		}
	}
	void geraMovComputador() {
		if (Pista.uboundCaminhoPista == 0) { return ; }
		
		// aqui calculamos:
		// - direçăo
		// - velocidade

		float pTop = 0;
		float pLeft = 0;
		int i = 0;
		
		float carEsq = getCarrinho_left();
		float carTop = getCarrinho_Top();
		
		pLeft = Pista.CaminhoPista[Carrinho_pcNextStep].left;
		pTop = Pista.CaminhoPista[Carrinho_pcNextStep].Top;
		float catCima = pTop - carTop;
		float catDir = pLeft - carEsq;
		
		// The Y leg is negated before the call, so 0° means the target has a greater z than the
		// car.
		int Direcao = CalculaAngulo(catDir, catCima * -1);
		// Both turn directions are measured in 0–359. For example, heading 350 and target 10 give
		// difEsq 340 and difDir 20; the smaller one, 20, exceeds 5, so the car steers +1.
		int difEsq = (int)(360 + getCarrinhoDirecao() - Direcao) % 360;
		int difDir = (int)(360 + Direcao - getCarrinhoDirecao()) % 360;
		
		if (difDir < difEsq) {
			i = difDir;
		} else {
			i = difEsq;
		}
		
		float Velocidade = getVelMax();
		
		if (Carrinho_PontoProx > Pista.uboundCaminhoPista) {
			Velocidade = Pista.CaminhoPista[0].Velocidade;
		} else {
			Velocidade = Pista.CaminhoPista[Carrinho_PontoProx].Velocidade;
		}
		
		// Accelerates only while below the target speed of the current waypoint, compared in the
		// same units as getCarrinho_Velocidade.
		if (getCarrinho_Velocidade() >= Velocidade) {
			Carrinho_keyAce = 0f;
		} else {
			Carrinho_keyAce = 1f;
		}
		
		// A standing car always gets throttle, so a bot never stalls at a waypoint whose target
		// speed is 0.
		if ((getCarrinho_Velocidade() == 0) && (Carrinho_keyAce == 0)) {
			Carrinho_keyAce = 1f;
		}
		if (i < 5) {
			Carrinho_keyDir = 0f;
		} else {
			if (difEsq < difDir) {
				Carrinho_keyDir = -1;
			} else {
				Carrinho_keyDir = 1;
			}
		}
	}
	void AchaPontoMaisProximo(bool x) {
		int hini,hfin;
		int h, k, KI;
		int i, origem, destino;
		float Dist = 0;
		
		if (getCarrinho_Visible() == false) { return ; }
		
		float d;
		bool NaoAchouAindaOMelhorPontoDeCalculoDaDistanciaComOCarrinho;
		// Starts from the previous nearest point clamped into the path range; the full scan below
		// resets it to 0.
		int PontoMaisProximo = Carrinho_PontoProx;
		if (PontoMaisProximo < 0) { PontoMaisProximo = 0 ; }
		if (PontoMaisProximo > Pista.uboundCaminhoPista) { PontoMaisProximo = Pista.uboundCaminhoPista; }
		
		if (!force) {
		if (!Principal.Valendo) {
				Carrinho_PontoProx = 0;
				Carrinho_DistPonto = 0;
				return ; 
			}
		}
		
		NaoAchouAindaOMelhorPontoDeCalculoDaDistanciaComOCarrinho = true;
		
		i = 0;
		KI = 0;
		
		if (KI == 0) { hini = PontoMaisProximo; hfin = Pista.uboundCaminhoPista; } else { hini = 0; hfin = PontoMaisProximo; } 
		if (Pista.uboundCaminhoPista == 0) { return ; }
		
		PontoMaisProximo = 0;
		h = 0;
		// Brute-force scan of every waypoint. Ties keep the lower index, because only a strictly
		// smaller distance replaces the best.
		for (;h <= Pista.uboundCaminhoPista; ++h) {
			d = dist2obj(Pista.CaminhoPista[h].Top, Pista.CaminhoPista[h].left, getCarrinho_Top(), getCarrinho_left());
			if (NaoAchouAindaOMelhorPontoDeCalculoDaDistanciaComOCarrinho) {
				NaoAchouAindaOMelhorPontoDeCalculoDaDistanciaComOCarrinho = false;
				Dist = d;
			} else {
				if (d < Dist) {
					PontoMaisProximo = h;
					Dist = d;
				}
			}
		}
		// Angulo / 10 groups the waypoint direction into 10° buckets. Each bucket decides which
		// side of the waypoint counts as behind, and a car on that side gets a negative distance.
		ang = Pista.CaminhoPista[PontoMaisProximo].Angulo / 10;
		switch (Pista.CaminhoPista[PontoMaisProximo].Angulo / 10) {
			case 0: case 1: case 2: case 34: case 35: 
				if (getCarrinho_Top() < Pista.CaminhoPista[PontoMaisProximo].Top) { Dist = 0 - Dist; } break;
			case 3: case 4: case 5: case 6: 
				if (getCarrinho_Top() < Pista.CaminhoPista[PontoMaisProximo].Top && getCarrinho_left() < Pista.CaminhoPista[PontoMaisProximo].left) { Dist = 0 - Dist; } break;
			case 7: case 8: case 9: case 10: case 11: 
				if (getCarrinho_left() < Pista.CaminhoPista[PontoMaisProximo].left) { Dist = 0 - Dist; } break;
			case 12: case 13: case 14: case 15: 
				if (getCarrinho_Top() > Pista.CaminhoPista[PontoMaisProximo].Top && getCarrinho_left() < Pista.CaminhoPista[PontoMaisProximo].left) { Dist = 0 - Dist; } break;
			case 16: case 17: case 18: case 19: case 20: 
				if (getCarrinho_Top() > Pista.CaminhoPista[PontoMaisProximo].Top) { Dist = 0 - Dist; } break;
			case 21: case 22: case 23: case 24: 
				if (getCarrinho_Top() > Pista.CaminhoPista[PontoMaisProximo].Top && getCarrinho_left() > Pista.CaminhoPista[PontoMaisProximo].left) { Dist = 0 - Dist; } break;
			case 25: case 26: case 27: case 28: case 29: 
				if (getCarrinho_left() > Pista.CaminhoPista[PontoMaisProximo].left) { Dist = 0 - Dist; } break;
			case 30: case 31: case 32: case 33: 
				if (getCarrinho_Top() < Pista.CaminhoPista[PontoMaisProximo].Top && getCarrinho_left() > Pista.CaminhoPista[PontoMaisProximo].left) { Dist = 0 - Dist; } break;
		}
		
		Carrinho_PontoProx = PontoMaisProximo;
		Carrinho_DistPonto = (int) Dist;
		
		origem = Carrinho_PontoProx; if (origem > Pista.uboundCaminhoPista) { origem = 0; }
		// Look one point ahead, but never behind the current steering target; past the last index
		// it wraps to 0.
		destino = origem + 1;  if (destino < Carrinho_pcNextStep) { destino = Carrinho_pcNextStep; }
		if (destino > Pista.uboundCaminhoPista) { destino = 0; }
		int distanciaEmFrente = Mathf.Abs(Carrinho_DistPonto);
		// Within 10 units of the nearest point, the next point becomes the candidate. With ubound
		// 50 and pcNextStep 50, destino 51 wraps to 0, and the check below accepts the wrap.
		if (distanciaEmFrente < 10) {
			i = destino;
		} else {
			i = origem;
		}
		if (i == (Carrinho_pcNextStep + 1)) {
			Carrinho_pcNextStep = i;
		}
		if (Carrinho_pcNextStep == Pista.uboundCaminhoPista) {
			if (i == 0) {
				Carrinho_pcNextStep = 0;
			}
		}
	}
	/// <summary>
	/// Returns a whole-degree bearing from two legs. Asin gives radians, and 57.295776 converts
	/// them to degrees. For catX 1 and catY -1 the result is 45; for catY 1 it is 180 - 45 = 135.
	/// </summary>
	int CalculaAngulo(float catX, float catY) {
		float hip;
		float angulo;
		hip = Mathf.Sqrt((catY * catY) + (catX * catX));
		if (hip == 0) { return 0 ; }
		if (catY == 0) {
			if (catX > 0) { return 90 ; }
			return 270 ;
		} else if (catX == 0) {
			if (catY > 0) { return 180 ; }
			return 0 ;
		}
		angulo = Mathf.Asin(catX / hip);
		if (catY > 0) {
			return (int)((180 - (angulo * 57.295776f) + 360) % 360);
		}
		return (int)(((angulo * 57.295776f) + 360) % 360);
		
	}
	/// <summary>
	/// Plain Euclidean distance in the x–z plane.
	/// </summary>
	float dist2obj(float pObj1Top, float pObj1Left, float pObj2Top, float pObj2Left) {
		return Mathf.Sqrt( ((pObj2Left - pObj1Left)*(pObj2Left - pObj1Left)) + ((pObj2Top - pObj1Top)*(pObj2Top - pObj1Top))    );
	}
	void Update() {
		corrigePosicao();
	}
	void FixedUpdate() {
		// decide que ponto da pista estamos
		AchaPontoMaisProximo(true);
		int voltaLimite = Principal.voltas; 
		int voltaAtual = GetComponent<ContaVoltas>().voltas;
		// Passing the lap limit hands the car to the AI and marks the race as finished. First
		// place is remembered here for the end message.
		if (voltaAtual > voltaLimite){
			isBot = true;
			Principal.CorridaTerminou = true;
			if (posicao == 1){
				isPrimeiroLugar = true;
			}
		}
		// Before the race is live the body is kinematic and frozen. The principal car still
		// recomputes positions so the HUD stays current.
		if (Principal.Valendo){
			canMoveNow();
			
			if (isPrincipal){
				Principal.CalculaPosicoes();
			}
			
			if (isBot){
				geraMovComputador();
			} else {
				// se é o principal está local (nao pode ser network)
				if (isPrincipal){
					getInput();
				}
			}
		} else {
			// garante
			if (isPrincipal){
				Principal.CalculaPosicoes();
			}
			stopImediately();
		}
		
		float max = 80;
		float min = 30;
		
		// Raw m/s truncated to an int, unlike the ×300/80 display scale; the max and min limits
		// are in these units.
		speed = (int)GetComponent<Rigidbody>().velocity.magnitude;
		// horizontal
		steer = Carrinho_keyDir;
		if (steer > 1.0f) { steer = 1.0f; }
		if (steer < -1.0f) { steer = -1.0f; }
		// vertical
		forward = (Carrinho_keyAce > 0 ? 1 : 0);
		back = (Carrinho_keyAce < 0 ? 1 : 0);
		// Forward and reverse gears switch only at a standstill. While moving, the opposite key
		// brakes instead.
		if ( speed == 0 ) {
			if (back > 0) { reverse = true; }
			if (forward > 0) { reverse = false; }
		}
		motor = 0;
		if (reverse) {
			brake = forward;
			if (speed < min) {
				// Reverse power is 70% and is cut at 30 or more; forward power is cut at 80 or
				// more.
				motor = -0.7f*back;
			}
		} else {
			brake = back;
			if (speed < max) {
				motor = forward;
			}
		}
		// Every brake torque is cleared before the new values are set. The front wheels get no
		// brake below, so they stay released.
		scrWeel.rearWheel1.brakeTorque = 0;
		scrWeel.rearWheel2.brakeTorque = 0;
		scrWeel.frontWheel1.brakeTorque = 0;
		scrWeel.frontWheel2.brakeTorque = 0;
		
		testaChao();
		
		if (Carrinho_HandBrake) {
			Carrinho_HandBrake = false;
			// A handbrake of 10 gives 10 × brake_max, or 500 torque with the default 50, on the
			// rear wheels for one step.
			brake = 10;
		}
		{
			float m = motor_max * motor;
			scrWeel.rearWheel1.motorTorque = m;
			scrWeel.rearWheel2.motorTorque = m;
			scrWeel.rearWheel1.brakeTorque = brake_max * brake;
			scrWeel.rearWheel2.brakeTorque = brake_max * brake;
			scrWeel.frontWheel1.steerAngle = steer_max * steer;
			scrWeel.frontWheel2.steerAngle = steer_max * steer;
		}
	}

	public void canMoveNow(){
		GetComponent<Rigidbody>().isKinematic = false;
	}
	public void stopImediately(){
		GetComponent<Rigidbody>().isKinematic = true;
	}
	
	void OnGUI() {
		
		if (isPrincipal){
			if (Camera.main != null) {
				float px = 0.2f;
				float py = 0.3f;
				
				
				int vel = getVel();
				GUI.Label(new Rect(5, Screen.height-20, 200, 20), versionF1Game);
				
				// Maps display speed 0–300 onto 21 speedometer frames; speed 75 gives frame 5,
				// which loads "vel/vel05".
				int pos = (int) ((20*vel)/300);
				if (pos < 0){ pos = 0 ; }
				if (pos > 20){ pos = 20 ; }
				Material m = Resources.Load<Material>("vel/vel" + (pos<10?"0":"") + pos);
				Transform velocimetro = Camera.main.transform.Find("velocimetro");
				velocimetro.GetComponent<MeshRenderer>().material = m;
				velocimetro.transform.Find("vel").GetComponent<TextMesh>().text = vel.ToString("000");
				
				Transform status = Camera.main.transform.Find("status");
				
				int v = Principal.voltas;
				int c = GetComponent<ContaVoltas>().voltas;
				string vtxt = "" + c + "/" + v;
				// After the final lap the counter is capped at the limit, so a 3-lap race shows
				// 3/3, not 4/3.
				if (c > v){
					vtxt = "" + v + "/" + v;
				}
				status.transform.Find("voltas").GetComponent<TextMesh>().text = vtxt;
				
				
				System.DateTime [] vetDatas = GetComponent<ContaVoltas>().tempos;
				string texto = "00:00:000";
				if (c >= 1){
					System.DateTime i = GetComponent<ContaVoltas>().inicioVolta;
					System.TimeSpan t = System.DateTime.Now - i;
					// Once finished, the clock shows the total race time from the race start to
					// the final lap's timestamp, not the current lap.
					if (c > v){
						t = vetDatas[v] - Principal.inicioCorrida;
					}
					
					texto = "" 
						+ t.Minutes.ToString("00") + ":"
						+ t.Seconds.ToString("00") + ":"
						+ t.Milliseconds.ToString("000");
						
				}
				status.transform.Find("tempo").GetComponent<TextMesh>().text = texto;
				status.transform.Find("posicao").GetComponent<TextMesh>().text = "" + posicao + "/" + Principal.QtdCarros;
				
				string[] temposStr = GetComponent<ContaVoltas>().temposStr;
				for (int k = 0, j = temposStr.Length; k < j; k++){
					GUI.Label(new Rect(Screen.width-60, 20 + (10 * k), 200, 20), temposStr[k]);
				}
				
				
				float ratio = (1.0f * Screen.width) / Screen.height;
				
				// Screens no wider than 4:3 keep x = -1.27. Wider screens scale it, so 16:9 gives
				// -1.27 × 1.778 / 1.333 ≈ -1.69.
				if (ratio <= 4.0f/3.0f){
					Util.setLocalPositionX(velocimetro.transform, -1.27f);
				} else {
					Util.setLocalPositionX(velocimetro.transform, -(1.27f * ratio) / (4.0f/3.0f));
				}
				
				Material mensagem = null;
				Transform mensagens = Camera.main.transform.Find("Mensagens");
				if (c > v){
					if (isPrimeiroLugar){
						mensagem = Resources.Load<Material>("msg/Parabens");
					} else {
						mensagem = Resources.Load<Material>("msg/TenteNovamente");
					}
					mensagens.GetComponent<MeshRenderer>().material = mensagem;
					mensagens.gameObject.SetActive(true);
				} else if (c == 0){
					System.DateTime h = System.DateTime.Now;
					// The last true check wins, so each countdown deadline that has not yet passed
					// can replace the material chosen before it.
					if (h <= Principal.tempoContagem3){
						if (h <= Principal.tempoContagem3){
							mensagem = Resources.Load<Material>("msg/Contagem1");
						}
						if (h <= Principal.tempoContagem2){
							mensagem = Resources.Load<Material>("msg/Contagem2");
						}
						if (h <= Principal.tempoContagem1){
							mensagem = Resources.Load<Material>("msg/Contagem3");
						}
						mensagens.GetComponent<MeshRenderer>().material = mensagem;
						mensagens.gameObject.SetActive(true);
					} else {
						// The race starts here, so it starts only while a principal car is drawing
						// its HUD.
						Principal.Valendo = true;
						mensagens.gameObject.SetActive(false);
					}
				} else {
					mensagens.gameObject.SetActive(false);
				}
				
				GUI.Label(new Rect(20, Screen.height-30, 200, 20), "RPM: " + scrWeel.rearWheel1.rpm.ToString("000.0f"));
				
				// RepeatButton is true while held, which gives hold-to-drive. The two buttons fill
				// the right 20% of the screen, each 30% high, with accelerate above reverse.
				if (GUI.RepeatButton(new Rect(Screen.width *  (1-px), Screen.height * (1-py*2), Screen.width * px, Screen.height * py), "^")){
					botaoAcelerar = true;
				} else {
					botaoAcelerar = false;
				}
				if (GUI.RepeatButton(new Rect(Screen.width *  (1-px), Screen.height * (1-py), Screen.width * px, Screen.height * py), "v")){
					botaoVoltar = true;
				} else {
					botaoVoltar = false;
				}
			}
		}
	}

	
	int getVel(){
		int v = (int)(this.GetComponent<Rigidbody>().velocity.magnitude * 300.0f / 80.0f);
		return v;
	}
	
	float lePreferenciaEixo(){
		float ret = 0;
		// The tilt axis comes from the "rotacao_eixo" preference, "y" or "z", and any other value
		// means x; "rotacao_inverter" above 0 flips the sign.
		if (PlayerPrefs.GetString("rotacao_eixo") == "y"){
			ret = Input.acceleration.y;
		} else if (PlayerPrefs.GetString("rotacao_eixo") == "z"){
			ret = Input.acceleration.z;
		} else {
			ret = Input.acceleration.x;
		}
		if (PlayerPrefs.GetInt("rotacao_inverter") > 0){ ret *= -1.0f;}
		return ret;
	}
	
	// quando bate na grama toca o som de derrapagem
	private void testaChao(){
		// The || stops at the first wheel on grass, so wheels after it are not tested in that
		// step.
		if (testaEhGrama(scrWeel.rearWheel1) || testaEhGrama(scrWeel.rearWheel2) || testaEhGrama(scrWeel.frontWheel1) || testaEhGrama(scrWeel.frontWheel2)) {
			if (getVel() != 0){
				if (!derrapaSom.isPlaying){
					derrapaSom.enabled = true;
					derrapaSom.Play();
				}
			} else {
				derrapaSom.Stop();
			}
		} else {
			derrapaSom.Stop();
		}
	}
	bool testaEhGrama(WheelCollider wheel) {
		WheelHit hit;
		if (wheel.GetGroundHit(out hit)){
			// Hits on a TerrainCollider skip the material check and count as not grass.
			if (hit.collider.GetType() != typeof(TerrainCollider)){
				// Unity adds " (Instance)" to cloned material names, so it is removed before
				// comparing with "s_grama".
				string matName = hit.collider.material.name.Replace(" (Instance)", string.Empty);
				if (matName == "s_grama"){
					pisouNaGrama(wheel);
					return true;
				}
				pisouNoAsfalto(wheel);
				return false;
			}
		} else {
			pisouNoAsfalto(wheel);
			
		}
		return false;
	}
	
	void pisouNoAsfalto(WheelCollider wheel){
	}
	
	void pisouNaGrama(WheelCollider wheel){
	}
	
	private void corrigePosicao(){
	}
}
